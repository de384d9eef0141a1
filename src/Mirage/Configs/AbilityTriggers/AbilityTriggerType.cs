namespace Pelsara.Mirage.Configs.AbilityTriggers
{
    /// <summary>
    /// When an ability fires, sent by the server as its number.
    /// </summary>
    public enum AbilityTriggerType
    {
        None = 0,
        OnPlay = 1,
        OnDeath = 2,
        OnCombat = 3,
        OnActivate = 4,
        OnSpawn = 5,
    }
}
