/*
 * Per-level building config that adds a strength and passes 0 as the base level's second value.
 */
namespace Pelsara.Mirage.Configs.Cards
{
	public class BuildingLevel : CardLevel
	{
		private int strength;
		public int Strength { get { return strength; } }

		public BuildingLevel(Ability ability, int strength)
			: base(ability, 0)
		{
			this.strength = strength;
		}
	}
}
