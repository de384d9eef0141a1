using System.Collections.Generic;
using Pelsara.Mirage.Configs.Units;

namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// A card shown with the unit parts: strength, movement and unit types.
	/// </summary>
	public interface IVisualizableAsUnitCard : IVisualizableAsBuildingCard
	{
		int Movement { get; }
		List<UnitType> UnitTypes { get; }
	}
}
