/*
 * Plays an ability that sends a pooled effect from the source tile to the single affected tile.
 * ShowEffect first triggers the hero's ability animation and the optional audio, then tweens the
 * effect toward the target with a cubic ease-in over moveDuration. It waits for the tween plus
 * short pads, then despawns the effect and calls onFinished.
 */
using System;
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    public class ConstructHeroAbilityEffectListener : GenericEffectListener {
        [SerializeField] private AudioContext abilityAudio;
        
        [SerializeField] private float moveDuration = 1f;
        
        public override bool ShowTrigger => true;

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished) {
            if (gameResult.AffectedTiles.Length <= 0) {
                onFinished();
                return;
            }
            
            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished) {
            // The source is cast with as, so a source that is not a Hero is passed as null.
            var abilityAnimation = TriggerHeroAbilityAnimation(gameResult.Source as Hero);
            
            if (abilityAudio != null)
                abilityAudio.Play();

            var startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            // The target is AffectedTile; the length check in OnResultActivated only decides
            // whether anything plays.
            var targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            var effect = SimplePool.SpawnType(VisualEffectsPoolDataItem.ConstructHeroEffect, startPosition, Quaternion.identity);
            Routine.Start(effect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine(0.1f, moveDuration));

            var moveSequence = DOTween.Sequence();
            moveSequence.Append(effect.transform.DOMove(targetPosition, moveDuration).SetEase(Ease.InCubic));
            moveSequence.Play();

            // The tween is already playing, so this 0.1s delay overlaps it rather than adding to
            // the total time.
            yield return new WaitForSeconds(0.1f);
            
            yield return moveSequence.WaitForCompletion();
            
            // The effect holds at the target for 0.1s before it is returned to the pool.
            yield return new WaitForSeconds(0.1f);
            
            SimplePool.Despawn(effect);
            onFinished();
        }
    }
}
