/*
 * Writes a card's mana cost into a label and recolors it for availability or for a cost comparison
 * with another card. The label's prefab color is kept as the default that Reset and availability
 * changes return to.
 */
using Pelsara.Mirage.UI.Visualizers;
using Scripts.Implementation.Graphics.CardVisualization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class CostDisplay : DataVisualizer<IVisualizableAsCard>, IShowCardDifferences, IOnCardVisualsChange
	{
		#region Properties
		[SerializeField]
		TextMeshProUGUI label;

		[SerializeField]
		Color defaultColor, increasedColor, decreasedColor, unavailableColor;
		#endregion Properties

		#region Handler Methods
		private void OnManaChanged()
		{
			Display();
		}
		#endregion Handler Methods

		#region Interface Methods
		protected override void OnCreate()
		{
			// Overwrites the inspector defaultColor with the label's own color, so the prefab's
			// text color wins.
			if (label != null) { defaultColor = label.color; }
		}

		protected override void OnDisplay()
		{
			if (label != null) { label.text = Item.ManaCost.ToString(); }
		}

		public void ShowDifferencesBetween(IVisualizableAsCard other)
		{
			if (label == null) { return; }
			int selfCost = Item.ManaCost;
			int otherCost = other.ManaCost;
			// Equal costs leave the color as it is.
			if (selfCost == otherCost) { return; }
			label.color = selfCost <= otherCost ? increasedColor : decreasedColor;
		}

		protected override void OnReset() { if (label != null) { label.color = defaultColor; } }
		#endregion Interface Methods

		public void OnCardVisualsChange(CardVisuals cardVisuals)
		{
			label.color = !cardVisuals.AvailableGraphics ? unavailableColor : defaultColor;
		}
	}
}
