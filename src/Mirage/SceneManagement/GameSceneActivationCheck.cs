/*
 * Calls OnGameSceneStart on every IOnGameSceneStart component once the game scene may start. If
 * the state machine is still in the startup state, the call waits for the end event of the startup
 * transition; otherwise Start runs it straight away.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.StateMachine.Game;
using UnityEngine;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.SceneManagement
{
	public class GameSceneActivationCheck : MonoBehaviour
	{
		private void Start()
		{
			GameStateMachine gameStateMachine = ServiceLocator.Service<GameStateMachine>.Instance;

			if (gameStateMachine.GetState<StartUpGameState>().IsCurrentState)
			{
				gameStateMachine.GetTransition<StartUpTransition>().OnEndTransitionEvent += InitializeGameSceneObjects;
			}
			else
			{
				InitializeGameSceneObjects();
			}
		}

		private void InitializeGameSceneObjects()
		{
			// FindObjectsOfTypeAll also returns inactive objects, so components on disabled
			// objects are included.
			GameObject[] allGameObjects = UnityEngine.Resources.FindObjectsOfTypeAll<GameObject>();

			List<IOnGameSceneStart> onGameSceneStartScripts = new List<IOnGameSceneStart>();
			for (int i = 0; i < allGameObjects.Length; i++)
			{
				onGameSceneStartScripts.AddRange(allGameObjects[i].GetComponents<IOnGameSceneStart>());
			}

			// Every component is collected before any is called, so the callbacks cannot change
			// what the scan found.
			for (int i = 0; i < onGameSceneStartScripts.Count; i++)
			{
				onGameSceneStartScripts[i].OnGameSceneStart();
			}
		}
	}
}
