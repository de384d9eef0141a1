using Pelsara.Framework.SubPrefab;

namespace Pelsara.Mirage.UI.Visualizers
{
	/// <summary>
	/// Sub-prefab type for DeckButtonVisualizer, so it can be referenced as a nested prefab.
	/// </summary>
	public class DeckButtonVisualizerSubPrefab : SubPrefab<DeckButtonVisualizer> { }
}
