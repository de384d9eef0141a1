/*
 * Editor-creatable asset that gathers the CardVisualsDataItem entries into a single enum-style
 * set.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.UI.CardVisualization
{
	[CreateAssetMenu(menuName = "ScriptableObject/Card Visuals Data", fileName = "CardVisualsData")]
	public class CardVisualsData : Enum<CardVisualsDataItem> { }
}
