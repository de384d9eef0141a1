/*
 * In season, additively loads a named scene when its window shows and unloads it after the window
 * hides.
 */
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Pelsara.Mirage.Seasonal
{
	public class LoadSceneOnSeason : SeasonalBehaviour, IOnWindowHide
	{
		[SerializeField]
		private string sceneName;
		private bool unload;

		public void OnWindowHide()
		{
			unload = true;
		}

		protected override void OnAssignedWindowShow()
		{
			unload = false;
			Routine.Start(LoadRoutine());
		}

		private IEnumerator LoadRoutine()
		{
			var routine = SceneManager.LoadSceneAsync(sceneName, LoadSceneMode.Additive);
			yield return routine;

			// Polled every frame; if the window hid before loading finished, the scene is unloaded
			// as soon as the load completes.
			while (!unload)
			{
				yield return null;
			}

			SceneManager.UnloadScene(SceneManager.GetSceneByName(sceneName));
		}
	}
}
