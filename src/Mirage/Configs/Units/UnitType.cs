namespace Pelsara.Mirage.Configs.Units
{
    /// <summary>
    /// Unit sub-types, matched case-insensitively against the server's sub-type names; an unknown
    /// name reads as None.
    /// </summary>
    public enum UnitType
    {
        None,
        Base,
        Knight,
        Dwarf,
        Dragon,
        Undead,
        Satyr,
        Rodent,
        Raven,
        Toad,
        Construct,
        Frog,
    }
}
