namespace Pelsara.Mirage.SceneManagement
{
    /// <summary>
    /// A component told when the game scene has been activated.
    /// </summary>
    public interface IOnGameSceneStart
    {
        void OnGameSceneStart();
    }
}
