/*
 * Shows a card's localized name, looked up through the localization service.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class NameDisplay : DataVisualizer<ICardName>
	{
		#region Properties
		[SerializeField]
		TextMeshProUGUI cardName;
		#endregion Properties

		#region Handler Methods
		protected override void OnDisplay()
		{
			// The whole key is uppercased after formatting, suffix included, so item key
			// "ember_wolf" becomes "EMBER_WOLF-NAME".
			cardName.text = localization.Reference.GetString(string.Format("{0}-name", Item.LocalizationKey).ToUpper(), null);
		}
		#endregion Handler Methods

		#region Instance Handling
		ServiceReference<ILocalizationService> localization;
		#endregion Instance Handling
	}
}
