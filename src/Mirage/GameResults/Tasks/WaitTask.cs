/*
 * Unity component that handles Wait results by delaying the result queue. Once the game is
 * initialized, it registers a handler that calls the finish callback after a delay chosen by the
 * result's context, so the queue holds still until then.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using UnityEngine;

namespace Pelsara.Mirage.GameResults.Tasks
{
    /// <summary>
    /// Intended as a dummy task which handles pausing a result queue.
    /// </summary>
    public class WaitTask : MonoBehaviour
    {
        private ServiceReference<IGameService>  gameService = new ServiceReference<IGameService>();

        private void Start()
        {
            // Registration waits for game initialization, since the queue is read only then.
            gameService.Reference.OnGameInitializedEvent    += OnGameInitialized;
        }

        private void OnGameInitialized()
        {
            GameResultQueue queue           = gameService.Reference.GameResultQueue;
            queue.AddResultListener<Wait>   (OnWait);
        }

        protected void OnWait(Wait gameResult, System.Action finishResult)
        {
            float waitDuration = 0.0f;

            // Lowercasing makes "AI-Think" match too, giving 0.5 seconds; any other context waits
            // 0 seconds.
            switch(gameResult.Context.ToLower())
            {
                case "ai-think":
                {
                    waitDuration  = 0.5f;
                }break;

                default:
                {
                    waitDuration = 0.0f;
                }break;
            }

            // The finish callback runs when the wait ends, which lets the queue move on.
            Routine.WaitForSeconds(this, waitDuration, finishResult);
        }
    }
}
