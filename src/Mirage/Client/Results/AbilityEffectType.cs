namespace Pelsara.Mirage.Client.Results
{
    /// <summary>
    /// One effect of an activated ability, matched case-insensitively against the server's effect
    /// names; an unknown name reads as None.
    /// </summary>
    public enum AbilityEffectType
    {
        None,
        Damage,
        Heal,
        Destroy,
        Spawn,
        Move,
        Push,
        Pull,
        GainMana,
    }
}
