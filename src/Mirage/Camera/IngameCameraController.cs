/*
 * Drives an in-game camera Animator from IGameService lifecycle events. When a game initializes,
 * it listens for the GameEnded result. Once the animator is initialized, it sets a field-of-view
 * bool from the screen aspect and fires the start trigger. Game termination fires the reset
 * trigger, and game end fires the win or lose trigger depending on whether the winner is the local
 * player. Start subscribes to the events and also calls the initialize handler once itself.
 */
using Pelsara.Framework.Animations;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class IngameCameraController : MonoBehaviour
    {
        /// <summary>
        /// Compared against width divided by height. A portrait 1080x2400 screen gives 0.45, which
        /// is below the default 0.47, so the bool is set to true.
        /// </summary>
        [SerializeField]
        private float fovThreshold = 0.47f;
        [SerializeField]
        private Animator animator;
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string loseAnimationTrigger;
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string winAnimationTrigger;
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string startAnimationTrigger;
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Trigger)]
        private string resetAnimationTrigger;
        [SerializeField]
        [AnimatorParameter(AnimatorControllerParameterType.Bool)]
        private string fovBool;

        private ServiceReference<IGameService> gameService;

        public void Start()
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
            // Called directly as well as subscribed, so setup runs once at Start without waiting
            // for the next initialization event.
            OnGameInitialized();
        }

        public void OnDestroy()
        {
            gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
        }

        private void OnGameInitialized()
        {
            var gameResultQueue = gameService.Reference.GameResultQueue;
            gameResultQueue.AddResultListener<GameEnded>(OnGameEndedResult);

            animator.OnInitialisation(() =>
            {
                // Both sides are cast to float to avoid integer division, which would give 0 for
                // every portrait screen.
                animator.SetBool(fovBool, (float)Screen.width / (float)Screen.height < fovThreshold);
                animator.SetTrigger(startAnimationTrigger);
            });
        }

        private void OnGameTerminated()
        {
            animator.SetTrigger(resetAnimationTrigger);
        }

        protected void OnGameEndedResult(GameEnded gameResult)
        {
            // Any winner whose player type is not Local triggers the lose animation.
            if (gameResult.WinningPlayer.GetPlayerType() == PlayerType.Local)
            {
                animator.SetTrigger(winAnimationTrigger);
            }
            else
            {
                animator.SetTrigger(loseAnimationTrigger);
            }
        }
    }
}
