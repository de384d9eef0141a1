namespace Pelsara.Framework.Core.ServiceLocator
{
    /// <summary>
    /// Entry point for handles to services.
    /// </summary>
    public static class ServiceLocator
    {
        public static ServiceReference<T> GetReference<T>() where T : class
        {
            return new ServiceReference<T>();
        }
    }
}
