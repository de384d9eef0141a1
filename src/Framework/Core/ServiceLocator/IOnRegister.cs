namespace Pelsara.Framework.Core.ServiceLocator
{
    /// <summary>
    /// A service that sets itself up once it is registered in Service.
    /// </summary>
    public interface IOnRegister
    {
        void OnRegister();
    }
}
