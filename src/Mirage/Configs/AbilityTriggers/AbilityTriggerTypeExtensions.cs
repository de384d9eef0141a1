/*
 * Empty subclass that only closes EnumExtensions over AbilityTriggerType.
 */
namespace Pelsara.Mirage.Configs.AbilityTriggers
{
	public class AbilityTriggerTypeExtensions : EnumExtensions<AbilityTriggerType>
	{
	}
}
