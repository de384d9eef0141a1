/*
 * Lists a unit card's UnitTypes as localized text and hides the object for non-unit items. Each
 * type's ToString() is the localization key, and the strings are joined with seperator, so two
 * types and ", " give "first, second".
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.UI.Visualizers;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class UnitTypeDisplay : DataVisualizer<IVisualizableAsCard>
	{
		[SerializeField]
		private TextMeshProUGUI movementText;
		[SerializeField]
		private string seperator;

		private ServiceReference<ILocalizationService> localization;

		protected override void OnDisplay()
		{
			IVisualizableAsUnitCard unitCard = Item as IVisualizableAsUnitCard;

			if (unitCard == null)
			{
				gameObject.SetActive (false);
				return;
			}

			gameObject.SetActive (true);
			movementText.text = string.Join(seperator, unitCard.UnitTypes.Select(unitType => { return localization.Reference.GetString(unitType.ToString(), null); }).ToArray());
		}
	}
}
