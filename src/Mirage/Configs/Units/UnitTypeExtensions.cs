/*
 * Case-insensitive name-to-value lookup for UnitType through the inherited EnumExtensions statics.
 */
using Pelsara.Mirage.Configs;

namespace Pelsara.Mirage.Configs.Units
{
    public class UnitTypeExtensions : EnumExtensions<UnitType>
    {
    }
}
