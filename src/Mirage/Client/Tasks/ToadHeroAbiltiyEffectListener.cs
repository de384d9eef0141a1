/*
 * Animates a hero's jump-and-heal ability. The hero pawn turns, plays its ability animation and
 * tweens onto a second affected tile, then a heal effect and a popup appear at the landing or
 * target tile. ShowEffect runs the optional DoJump and ShowHealEffect routines one after another,
 * waiting on each before calling onFinished. The targetPosition field is shared state: ShowEffect
 * writes it first and both helper routines read it.
 */
using DG.Tweening;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class ToadHeroAbiltiyEffectListener : GenericEffectListener
    {
        #region Serialized Fields

        [SerializeField] private AudioContext abilityAudio;
        [SerializeField] private AudioContext jumpAudio;

        [SerializeField] private float lookAtDuration = 0.1f;
        [SerializeField] private float animationToMoveTime = 0.3f;
        [SerializeField] private float movementDuration = 0.8f;
        [SerializeField] private Ease movementEase = Ease.InOutCubic;
        [SerializeField] private float moveToRotateBackTime = 0.3f;

        [SerializeField] private float healToPopupTime = 0.5f;
        [SerializeField] private float popupToFinishTime = 0.3f;

        #endregion

        #region Private Fields

        /// <summary>
        /// Position used for the jump and for the heal visuals; set at the start of each ShowEffect
        /// run.
        /// </summary>
        private Vector3 targetPosition;

        #endregion

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished();
                return;
            }

            Routine.Start(ShowEffect(gameResult, onFinished));
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Move
            targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;
            // AbilityIterator is raised only around the jump step and then lowered, so it is back
            // to its prior value when AffectedTileDataAmount is read for the heal.
            gameResult.AbilityIterator++;
            if (gameResult.AffectedTiles.Length > 1)
            {
                // If target has an extra tile, take it as move target
                targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[1]).transform.position;
                Routine jumpEffect = Routine.Start(DoJump(gameResult));
                yield return jumpEffect;
            }
            gameResult.AbilityIterator--;

            // A zero or negative amount skips the heal visuals, so a jump-only result still
            // finishes.
            int heal = gameResult.AffectedTileDataAmount;
            if (heal > 0)
            {
                Routine healEffect = Routine.Start(ShowHealEffect(gameResult));
                yield return healEffect;
            }

            onFinished();
        }

        private IEnumerator DoJump(GenericAbilityEffectResult gameResult)
        {
            HeroVisuals hero = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero);
            hero.SpawnedPawn.LookAtTarget(targetPosition, lookAtDuration);
            yield return new WaitForSeconds(lookAtDuration);

            TriggerHeroAbilityAnimation(gameResult.SourceTile);
            jumpAudio.Play(0);
            yield return new WaitForSeconds(animationToMoveTime);

            Sequence moveSequence = DOTween.Sequence();
            // The tween moves the pawn's transform. The lines below adjust its MoveSpeed and
            // logical position to match.
            moveSequence.Append(hero.SpawnedPawn.transform.DOMove(targetPosition, movementDuration)
                .SetEase(movementEase));
            moveSequence.Play();

            float defaultSpeed = hero.SpawnedPawn.MoveSpeed;
            float dist = Vector3.Distance(hero.SpawnedPawn.transform.position, targetPosition);
            // Speed is set so the distance is covered in movementDuration. For example, 2 units
            // over 0.8 seconds gives 2.5 units per second. The default speed is restored after the
            // wait.
            hero.SpawnedPawn.MoveSpeed = dist / movementDuration;
            hero.UpdateWorldPosition(targetPosition);
            yield return new WaitForSeconds(movementDuration);

            hero.SpawnedPawn.MoveSpeed = defaultSpeed;

            // The turn back is scheduled, not awaited, so DoJump ends and ShowEffect continues
            // while the pawn is still rotating.
            Routine.WaitForSeconds(moveToRotateBackTime, () =>
            {
                hero.SpawnedPawn.LookForward(lookAtDuration);
            });
        }

        private IEnumerator ShowHealEffect(GenericAbilityEffectResult gameResult)
        {
            abilityAudio.Play(0);
            PoolMember healEffect = SimplePool.SpawnType(VisualEffectsPoolDataItem.HealEffectAffected, targetPosition + Vector3.up * 0.1f, Quaternion.identity);
            Routine effect = Routine.Start(healEffect.GetComponent<PlayAbilityEffect>().TriggerStartEffectRoutine());

            yield return new WaitForSeconds(healToPopupTime);
            // With defaults, the heal part waits 0.5 seconds before the popup and 0.3 seconds
            // after it.
            int amount = gameResult.AffectedTileDataAmount;
            ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, amount);

            yield return new WaitForSeconds(popupToFinishTime);
        }
    }
}
