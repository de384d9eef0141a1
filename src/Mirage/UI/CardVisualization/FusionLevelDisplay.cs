/*
 * Shows a card's level, tinted by rarity and half transparent when its CardVisuals mark the
 * graphics unavailable; both a display and a visuals change rebuild the text.
 */
using TMPro;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Localization.UI;
using Scripts.Implementation.Graphics.CardVisualization;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class FusionLevelDisplay : DataVisualizer<IVisualizableAsCard>, IOnCardVisualsChange
	{
		#region Properties
		[SerializeField]
		TextMeshProUGUI text;

		[SerializeField, EnumAsIndex(typeof(Rarity))]
		Color[] rarityColors;

		CardVisuals cardVisuals;
		#endregion Properties

		#region Handler Methods
		protected override void OnDisplay()
		{
			SetText();
		}

		private void SetText()
		{
			if (Item == null) { return; }
			// With localize on, the localized string for levelKey is a format whose {0} takes the
			// level.
			text.text = localize ? string.Format(levelKey.Localize(), Item.Level) : Item.Level.ToString();
			Color textColor = text.color;
			// Rarity's integer value indexes rarityColors. For example, value 3 with only 3 colors
			// fails this check and keeps the label's current color.
			if (rarityColors.Length > (int)Item.Rarity)
			{
				textColor = rarityColors[(int)Item.Rarity];
			}
			if (cardVisuals != null) { textColor.a = cardVisuals.AvailableGraphics ? 1 : 0.5f; }
			text.color = textColor;
		}
		#endregion Handler Methods

		[SerializeField]
		bool localize = true;

		public void OnCardVisualsChange(CardVisuals cardVisuals)
		{
			this.cardVisuals = cardVisuals;
			SetText();
		}

		static LocalizationKey levelKey = new LocalizationKey("cardinfo_level");
	}
}
