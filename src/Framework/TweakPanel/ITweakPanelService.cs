namespace Pelsara.Framework.TweakPanel
{
    /// <summary>
    /// The debug panel that offers the tweak actions of the objects registered with it.
    /// </summary>
    public interface ITweakPanelService
    {
        void RegisterTweakableObject(object tweakable);
    }
}
