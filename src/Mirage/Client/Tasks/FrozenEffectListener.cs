/*
 * Keeps a frozen-state visual on this task's tile object. OnInitialize subscribes to freeze,
 * defreeze and destroy results that pass IsResultForMe, plus any GameEnded, and OnReset removes
 * the same listeners. frozenEffect and playFreezeEffect are the shared state: DisplayFrozenEffect
 * sets them and DespawnFrozenEffect clears them. Defreeze and destroy play the end effect before
 * despawning and only then release the queue through onFinished.
 */
using System;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
	public class FrozenEffectListener : TileObjectResultTask
    {
	    private ServiceReference<VisualsManager> visualsManager = new ServiceReference<VisualsManager>();
	    private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();

        [SerializeField] AudioContext defrozeAudio;

        private PoolMember frozenEffect;
        private PlayFreezeEffect playFreezeEffect;

        protected override void OnInitialize()
        {
            var resultQueue = gameService.Reference.GameResultQueue;

            // Only results that pass IsResultForMe reach these handlers. GameEnded is registered
            // without that filter.
            resultQueue.AddResultListener<TileObjectFroze>(OnTileObjectFroze, IsResultForMe);
            resultQueue.AddResultListener<TileObjectDefroze>(OnTileObjectDefroze, IsResultForMe);
            resultQueue.AddResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsResultForMe);
            resultQueue.AddResultListener<GameEnded>(OnGameEnded);
        }

        public override void OnReset()
        {
            var resultQueue = gameService.Reference.GameResultQueue;

            // Removal repeats the exact handler and filter pairs used when adding.
            resultQueue.RemoveResultListener<TileObjectFroze>(OnTileObjectFroze, IsResultForMe);
            resultQueue.RemoveResultListener<TileObjectDefroze>(OnTileObjectDefroze, IsResultForMe);
            resultQueue.RemoveResultListener<TileObjectDestroyed>(OnTileObjectDestroyed, IsResultForMe);
            resultQueue.RemoveResultListener<GameEnded>(OnGameEnded);

            // Removes any effect still showing when the task resets.
            DespawnFrozenEffect();
        }

        void OnTileObjectFroze(TileObjectFroze gameResult, Action onFinished)
        {
            DisplayFrozenEffect(onFinished);
        }

        public void DisplayFrozenEffect(Action onFinished)
        {
            // Clears any earlier effect first so repeated freezes do not stack visuals. This also
            // plays the defrost audio if an effect existed.
            DespawnFrozenEffect();

            // A tile object that is neither Unit nor Hero gets its effect at the world origin.
            Vector3 tileObjectPosition = Vector3.zero;
            if (tileObject is Unit)
            {
                var unitVisuals = visualsManager.Reference.GetUnitVisuals(tileObject as Unit);

	            // A dead unit gets no effect, and the queue is released right away.
	            if (!unitVisuals.Item.IsAlive)
	            {
		            onFinished();
		            return;
	            }

                tileObjectPosition = unitVisuals.WorldPosition;
            }
	        else if (tileObject is Hero)
	        {
		        var heroVisuals = visualsManager.Reference.GetHeroVisuals(tileObject as Hero);

		        if (!heroVisuals.Item.IsAlive)
		        {
			        onFinished();
			        return;
		        }

		        tileObjectPosition = heroVisuals.WorldPosition;
	        }

            frozenEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.FrozenState, tileObjectPosition);
            playFreezeEffect = frozenEffect.GetComponent<PlayFreezeEffect>();
            // onFinished goes to the start effect, so the queue advances only when that effect
            // calls it back.
            playFreezeEffect.TriggerStartEffect(onFinished);
        }

        void OnTileObjectDestroyed(TileObjectDestroyed gameResult, Action onFinished)
        {
            // Destruction uses the same path as a defrost, so the end effect plays before the
            // object goes away.
            PlayDefreezeEffect().Done(onFinished);
        }

        void OnTileObjectDefroze(TileObjectDefroze gameResult, Action onFinished)
        {
            PlayDefreezeEffect().Done(onFinished);
        }

	    void OnGameEnded(GameEnded gameresult)
	    {
		    PlayDefreezeEffect(); // We don't care about finished if gameResult was game ended
	    }

        IPromise PlayDefreezeEffect()
        {
            var promise = new Promise();

            // With no freeze component present, the promise resolves immediately, but any leftover
            // pool member is still despawned.
            if (playFreezeEffect == null)
            {
                DespawnFrozenEffect();
                promise.Resolve();
                return promise;
            }

            // Despawn and resolve wait until the end effect calls back.
            playFreezeEffect.TriggerEndEffect(() =>
            {
                DespawnFrozenEffect();
                promise.Resolve();
            });

            return promise;
        }

        /// <summary>
        /// Safe to call repeatedly: it returns early once frozenEffect is cleared, and the audio
        /// plays only when an effect was actually present.
        /// </summary>
        void DespawnFrozenEffect()
        {
            if (frozenEffect == null)
            {
                return;
            }

            if (defrozeAudio != null)
            {
                defrozeAudio.Play();
            }

            frozenEffect.Despawn();
            frozenEffect = null;
            playFreezeEffect = null;
        }
    }
}
