/*
 * Loads a board environment scene additively, picked from the board layout, and notifies callers
 * when it is loaded. LoadEnvironment stores the layout and a callback in static fields, records
 * the loading start time and subscribes to sceneLoaded before starting the load. The handler
 * reports the end of loading to the analytics service and unsubscribes itself. After a short
 * routine wait it makes the new scene active and invokes both callbacks. UnloadCurrentEnvironment
 * depends on the layout saved by the last LoadEnvironment call.
 */
using System;
using UnityEngine.SceneManagement;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Client.Board;
using UnityEngine;
using UnityEngine.Events;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.SceneManagement
{
    public static class EnvironmentLoader
    {
        private static Action onLoadedCallback;
        /// <summary>
        /// Public static hook that is invoked with the loaded layout after each load, alongside the
        /// per-call callback.
        /// </summary>
        public static Action<BoardLayout> onLoadedCallBack;
        private static BoardLayout loadedBoardLayout;

        #region Loading

        public static void LoadEnvironment(BoardLayout boardLayout, Action onLoadedCallback)
        {
            EnvironmentLoader.onLoadedCallback = onLoadedCallback;
            Pelsara.Mirage.Data.DataStorage<Pelsara.Mirage.Analytics.AnalyticsDataKey>.SetData<DateTime>(Pelsara.Mirage.Analytics.AnalyticsDataKey.TimeLoadingStarted, DateTime.Now);
            loadedBoardLayout = boardLayout;

            UnityAction<Scene, LoadSceneMode> onEnvironmentLoaded = OnEnvironmentLoaded;
            SceneManager.sceneLoaded += onEnvironmentLoaded;
            SceneManager.LoadSceneAsync(GetSceneIndex(boardLayout), LoadSceneMode.Additive);
        }

        #endregion Loading

        #region Unloading

        public static void UnloadCurrentEnvironment()
        {
            SceneManager.UnloadScene(GetSceneIndex(loadedBoardLayout));
        }

        #endregion Unloading

        #region Helpers

        private static int GetSceneIndex(BoardLayout boardLayout)
        {
            // Adds 1 to the layout's enum value, so a layout with value 0 loads the scene at build
            // index 1.
            int sceneOffset = 1;
            int result = (int)boardLayout + sceneOffset;

            return result;
        }

        #endregion Helpers

        #region Callbacks

        private static void OnEnvironmentLoaded(Scene scene, LoadSceneMode mode)
        {
            KongAnalyticsService resourceManager = ServiceLocator.Service<KongAnalyticsService>.Instance;
            resourceManager.LoadingEnds("Gameplay");

            // A new delegate for the same static method compares equal to the one that was added,
            // so this removal works.
            UnityAction<Scene, LoadSceneMode> onEnvironmentLoaded = OnEnvironmentLoaded;
            SceneManager.sceneLoaded -= onEnvironmentLoaded;

            Pelsara.Framework.Routines.Routine.WaitForSeconds(0.01f, () =>
            {
                SceneManager.SetActiveScene(scene);

                onLoadedCallback();
                onLoadedCallBack(loadedBoardLayout);
            });
        }

        #endregion Callbacks
    }

}
