using Pelsara.Mirage.Multiplayer;

namespace Pelsara.Mirage.Resources
{
    /// <summary>
    /// The player's resources (gold, gems, wildcards), by id or by type.
    /// </summary>
    public interface IResourceService
    {
        void Initialize(ServerStartupData startupData);
        int GetAmount(string resourceId);
        int GetAmount<TResource>() where TResource : Resource;
        Resource GetResource(string resourceId);
        TResource GetResource<TResource>() where TResource : Resource;
    }
}
