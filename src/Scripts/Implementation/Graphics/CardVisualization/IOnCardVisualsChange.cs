using Pelsara.Mirage.UI.Visualizers;

namespace Scripts.Implementation.Graphics.CardVisualization
{
	/// <summary>
	/// Told by CardVisuals when its size or availability changes, so a part can swap art or
	/// colours.
	/// </summary>
	public interface IOnCardVisualsChange
	{
		void OnCardVisualsChange(CardVisuals cardVisuals);
	}
}
