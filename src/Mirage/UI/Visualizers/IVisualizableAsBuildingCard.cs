namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// A card shown with a strength value.
	/// </summary>
	public interface IVisualizableAsBuildingCard : IVisualizableAsCard
	{
		int Strength { get; }
	}
}
