/*
 * Editor-creatable asset that gathers the CardLoreDataItem entries into one enum-style set.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
	[CreateAssetMenu(menuName = "ScriptableObject/Card Lore Data", fileName = "CardLoreData")]
	public class CardLoreData : Enum<CardLoreDataItem> { }
}
