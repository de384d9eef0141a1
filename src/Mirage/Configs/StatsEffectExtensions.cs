/*
 * Case-insensitive name-to-value lookup for StatusEffect, inherited from EnumExtensions.
 */
namespace Pelsara.Mirage.Configs
{
    public class StatsEffectExtensions : EnumExtensions<StatusEffect>
    {
    }
}
