/*
 * Plays a base's destruction sequence when the game ends and this base's controller is not the
 * winner. OnInitialize registers a GameEnded listener filtered by IsResultForBase, and OnReset
 * removes it. The handler runs DestroyAnimationEnumerator as a Routine and hooks the result's
 * onFinished to that routine's finish event. The sequence opens the gates, waits, plays the
 * destroy animation with two overlapping camera shakes and an optional sound, then closes the
 * gates and waits again.
 */
using System.Collections;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Camera;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.StateMachine.Game;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class BaseDestroyTask : TileObjectResultTask
    {
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IGameService> gameService;
        private ServiceReference<GameStateMachine> gameStateMachine;
        private ServiceReference<IAudioService> audioManager;
        private ServiceReference<CameraEffects> cameraEffects;

        [SerializeField] private AudioContext audioContext;

        [SerializeField] private float smallShakeStrength = 0.3f;
        [SerializeField] private float smallShakeDuration = 1f;
        [SerializeField] private int smallShakeVibrato = 30;

        /// <summary>
        /// The big shake starts bigShakeStartTime seconds after the small one, so by default the
        /// two overlap for most of their one-second durations.
        /// </summary>
        [SerializeField] private float bigShakeStartTime = 0.2f;
        [SerializeField] private float bigShakeStrength = 0.3f;
        [SerializeField] private float bigShakeDuration = 1f;
        [SerializeField] private int bigShakeVibrato = 45;

        protected override void OnInitialize()
        {
            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.AddResultListener<GameEnded>(OnTileObjectDestroyed, IsResultForBase);
        }

        public override void OnReset()
        {
            GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.RemoveResultListener<GameEnded>(OnTileObjectDestroyed, null);
        }

        private void OnTileObjectDestroyed(GameEnded gameResult, System.Action onFinished)
        {
            Routine routine = Routine.Start(DestroyAnimationEnumerator());
            // onFinished fires only when the whole enumerator has ended, which with the fixed
            // waits of 1 s, 2 s and 2.5 s is about 5.5 s after it starts.
            routine.OnFinishedEvent += onFinished;
        }

        private IEnumerator DestroyAnimationEnumerator()
        {
            // BaseVisuals is expected on the same GameObject as this task.
            var baseVisuals = GetComponent<BaseVisuals>();

            baseVisuals.ActivateAllGates();

            yield return new WaitForSeconds(1f);

            baseVisuals.DestroyAnimation();

            cameraEffects.Reference.Shake(smallShakeDuration, Vector3.one * smallShakeStrength, smallShakeVibrato, 40, false, false);

            // This delayed shake is fired on its own timer and not awaited, so the sequence
            // continues straight to the sound.
            Routine.WaitForSeconds(bigShakeStartTime, () => { cameraEffects.Reference.Shake(bigShakeDuration, Vector3.one * bigShakeStrength, bigShakeVibrato, 40, false); });

            // The sound plays only when a clip is assigned to the audio context.
            if (audioContext.Clip != null)
            {
                audioManager.Reference.PlaySound(audioContext);
            }

            yield return new WaitForSeconds(2f);

            baseVisuals.DeactivateAllGates();

            // This final wait keeps the result open after the gates are deactivated, before
            // onFinished is invoked.
            yield return new WaitForSeconds(2.5f);
        }

        protected bool IsResultForBase(GameEnded gameResult)
        {
            // True when the winner is not this base's controller, so only a base whose controller
            // did not win plays the destruction.
            return gameResult.WinningPlayer != tileObject.Controller;
        }
    }
}
