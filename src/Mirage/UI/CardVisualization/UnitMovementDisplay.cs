/*
 * Shows a unit card's Movement as text and hides the whole object for any item that is not a unit
 * card; the text is skipped when no label is assigned.
 */
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class UnitMovementDisplay : DataVisualizer<IVisualizableAsCard>
	{
		[SerializeField]
		private TextMeshProUGUI movementText;

		protected override void OnDisplay()
		{
			IVisualizableAsUnitCard unitCard = Item as IVisualizableAsUnitCard;

			if (unitCard == null)
			{
				gameObject.SetActive (false);
				return;
			}

			gameObject.SetActive (true);

			if (movementText != null)
				movementText.text = unitCard.Movement.ToString();
		}
	}
}
