/*
 * In season, instantiates a prefab under this object the first time its window shows. After that
 * it activates the instance on window focus and deactivates it on unfocus.
 */
using Pelsara.Framework.ResourceAssets.Types;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.Seasonal
{
	public class LoadPrefabOnSeason : SeasonalBehaviour, IOnWindowFocus, IOnWindowUnfocus
	{
		[SerializeField]
		private ResourceGameObject subPrefab;
		private GameObject instance;


		public void OnWindowFocus()
		{
			if (instance == null)
				return;

			instance.SetActive(true);
		}

		public void OnWindowUnfocus()
		{
			if (instance == null)
				return;

			instance.SetActive(false);
		}

		protected override void OnAssignedWindowShow()
		{
			if (instance != null)
				return;

			instance = Object.Instantiate(subPrefab.Get(this));
			// Passing false keeps the prefab's local transform relative to the new parent.
			instance.transform.SetParent(transform, false);
		}
	}
}
