/*
 * Editor-creatable asset that gathers the DeckVisualsDataItem entries into one enum-style set.
 */
using Pelsara.Framework.Enums;
using UnityEngine;

namespace Pelsara.Mirage.UI.DeckVisualization
{
	[CreateAssetMenu(menuName = "ScriptableObject/Deck Data", fileName = "DeckVisualsData")]
	public class DeckVisualsData : Enum<DeckVisualsDataItem> { }
}
