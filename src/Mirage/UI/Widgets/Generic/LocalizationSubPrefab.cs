/*
 * A sub-prefab for LocalizationPrefab that passes its serialized key to the instance after
 * instantiation, but only while the game is playing.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
	public class LocalizationSubPrefab
		: SubPrefab<LocalizationPrefab>
	{
		//--Fields
		[SerializeField] string key;

		//--Methods
		public override void OnInstantiate()
		{
			if (Application.isPlaying)
			{
				this.Instance.SetKey(this.key);
			}
		}
	}
}
