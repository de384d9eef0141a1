/*
 * Sets a world-space TextMeshPro's text from a localization key entered as a string.
 */
using Pelsara.Framework.Localization.UI;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class LocalizeTextMesh
		: MonoBehaviour
	{
		//--Fields
		[SerializeField] TextMeshPro textMesh;
		[SerializeField] string keyString;
		private LocalizationKey key;

		//--Methods
		private void Awake()
		{
			this.key = new LocalizationKey(this.keyString);
		}

		private void OnEnable()
		{
			// This runs on every enable, so the text matches the language active each time the
			// object is shown.
			this.textMesh.text = this.key.Localize();
		}
	}
}
