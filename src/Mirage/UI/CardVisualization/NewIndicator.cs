/*
 * Keeps its own GameObject hidden after creation and reset, and on display shows it only for items
 * marked new.
 */
using Pelsara.Mirage.UI.Visualizers;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class NewIndicator : DataVisualizer<IIsNew>
	{
		protected override void OnCreate()
		{
			this.gameObject.SetActive(false);
		}

		protected override void OnDisplay()
		{
			this.gameObject.SetActive(Item.IsNew);
		}

		protected override void OnReset()
		{
			this.gameObject.SetActive(false);
		}
	}
}
