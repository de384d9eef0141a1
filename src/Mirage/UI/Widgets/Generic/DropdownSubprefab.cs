using Pelsara.Framework.SubPrefab;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	/// <summary>
	/// Sub-prefab wrapper exposing a TMP_Dropdown instance.
	/// </summary>
	public class DropdownSubprefab
		: SubPrefab<TMP_Dropdown>
	{
	}
}
