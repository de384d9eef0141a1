/*
 * When the game reports this object destroyed, plays the death sound, kills every pawn in the
 * destroyed unit's squad and later releases the unit's visuals. The release waits while the result
 * queue still holds ability-effect results whose source is that unit, checking at half-second
 * steps, so those effects can still find the visuals. The listener is added in OnInitialize and
 * removed in OnReset.
 */
using System;
using System.Collections;
using System.Linq;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Pelsara.Mirage.Client.Tasks
{
    /// <summary>
    /// Plays the corpse/death animation for a certain tile object.
    /// </summary>
    public class PlayDeathAnimationTask : TileObjectResultTask
    {
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<IGameService> gameService;

        [SerializeField]
        private AudioContext deathAudio;

        private ServiceReference<IAudioService> audioManager;

        /// <summary>
        /// Cached in OnInitialize so the delayed routine can inspect the remaining results.
        /// </summary>
        private GameResultQueue resultQueue;

        public PlayDeathAnimationTask() { }

        protected override void OnInitialize()
        {
            resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.AddResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsResultForMe);
        }

        public override void OnReset()
        {
            var resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.RemoveResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsResultForMe);
        }

        private void OnTileObjectDestroyed(TileObjectDestroyed gameResult)
        {
            deathAudio.Play(0d);

            // The routine is started without being awaited, and this listener takes no completion
            // action, so the queue is not held back by it.
            Routine.Start(DelayedDestruction(gameResult));
        }

        private IEnumerator DelayedDestruction(TileObjectDestroyed gameResult)
        {
            var yieldInstruction = new WaitForSeconds(0.5f);
            var unitVisuals = visualsManager.Reference.GetUnitVisuals(gameResult.Unit);
            // Takes every pawn so the whole squad dies at once.
            var pendingPawns = unitVisuals.Squad.TakePawns(unitVisuals.Squad.TotalPawns, default(Vector3));

            foreach (var pawn in pendingPawns)
            {
                pawn.KillPawn();
            }

            var hasAbilityThatTriggers = resultQueue.RemainingGameResults.OfType<GenericAbilityEffectResult>()
                .Any(r => r.Source == gameResult.Unit);

            // Checked once before the loop, so with no pending effect the visuals are released
            // without waiting. Inside, the check is refreshed before each half-second wait, so
            // release comes one wait after the check first finds none.
            while (hasAbilityThatTriggers)
            {
                hasAbilityThatTriggers = resultQueue.RemainingGameResults.OfType<GenericAbilityEffectResult>()
                    .Any(r => r.Source == gameResult.Unit);
                yield return yieldInstruction;
            }

            unitVisuals.ReleaseVisuals();
        }
    }
}
