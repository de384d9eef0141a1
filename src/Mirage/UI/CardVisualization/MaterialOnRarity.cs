/*
 * Swaps a UI graphic's material by card rarity: one configured rarity gets materialToSet, and
 * every other rarity gets otherRarityMaterial.
 */
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.CardVisualization
{
	public class MaterialOnRarity : DataVisualizer<IVisualizableAsCard>
	{
		#region Properties
		[SerializeField]
		Rarity setOnRarity;
		[SerializeField]
		Material materialToSet;
		[SerializeField]
		Material otherRarityMaterial;
		[SerializeField]
		Graphic uiGraphic;
		#endregion Properties

		#region Inherit From DataVisualizer
		protected override void OnDisplay()
		{
			// With no item, the material is left as the previous display set it.
			if (Item == null) { return; }
			uiGraphic.material = Item.Rarity == setOnRarity ? materialToSet : otherRarityMaterial;
		}
		#endregion Inherit From DataVisualizer
	}
}
