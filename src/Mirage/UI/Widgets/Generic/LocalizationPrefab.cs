/*
 * Lets code set a TMProLocalization component's key from a plain string by wrapping it in a
 * LocalizationKey.
 */
using Pelsara.Framework.Localization.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class LocalizationPrefab
		: MonoBehaviour
	{
		//--Fields
		[SerializeField] TMProLocalization localization;

		//--Methods
		public void SetKey(string key)
		{
			this.localization.Key = new LocalizationKey(key);
		}
	}
}
