/*
 * Plays Lady Rime's ability. Mana bolts fly from the player's UI position to the hero's tile, one
 * per unit of GenericAmount, and then a heal effect and popup appear. BoltAndHeal starts the
 * hero's ability loop and launches overlapping FireBoltProjectile routines spaced to fit within
 * maxManaTime. It ends the loop on a separate timer and calls onFinished after the popup wait.
 * Results with GenericAmount of zero or less finish at once.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using System;
using System.Collections;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class LadyRimeAbiltiyEffectListener : GenericEffectListener
    {
        private ServiceReference<IGrid> grid;

        [SerializeField]
        private float timeBetweenMana = 0.2f;
        [SerializeField]
        private float manaFlightTime = 1.0f;
        /// <summary>
        /// Upper bound for the whole volley, from the first launch to the last landing. Past this
        /// bound the launch spacing is compressed.
        /// </summary>
        [SerializeField]
        private float maxManaTime = 1.5f;
        [SerializeField]
        private float animationToEffectTime = 0.1f;
        [SerializeField]
        private float effectToPopupTime = 0.3f;
        [SerializeField]
        private float popupToFinishTime = 0.3f;

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // Zero or negative amounts skip the whole sequence, including the hero animation.
            if (gameResult.GenericAmount <= 0)
            {
                onFinished();
                return;
            }

            Routine.Start(BoltAndHeal(gameResult, onFinished));
        }

        private IEnumerator BoltAndHeal(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            HeroPawn heroPawn = visualsManager.Reference.GetHeroVisuals(gameResult.SourceTile.Hero).SpawnedPawn;

            //START
            heroPawn.StartAbilityLoop(2);

            yield return new WaitForSeconds(animationToEffectTime);

            Vector3 startPosition = GetWorldPositionFromUI(gameResult.Player.GetPlayerType());

            int amount = gameResult.GenericAmount;

            // Unclamped volley length. For example, 5 bolts with a 0.2s spacing and a 1.0s flight
            // give 4 × 0.2 + 1.0 = 1.8s.
            float totalTime = (amount - 1) * timeBetweenMana + manaFlightTime;

            float manaDelay = timeBetweenMana;

            if (totalTime > maxManaTime)
            {
                // Squeezes the launch gaps so that the last bolt lands at maxManaTime. For
                // example, (1.5 - 1.0) / 4 = 0.125s between the 5 launches.
                manaDelay = (maxManaTime - manaFlightTime) / (amount - 1);
                totalTime = maxManaTime;
            }
            //ability iteration
            gameResult.AbilityIterator++;
            // The popup is placed at the affected tile, while the heal effect below uses the
            // source tile.
            Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTile).transform.position;

            for (int i = 0; i < amount; i++)
            {
                // Each bolt is started and not yielded, so the bolts overlap. The loop waits
                // manaDelay between launches and a full manaFlightTime after the last launch, so
                // the final bolt has landed before the loop exits.
                Routine.Start(FireBoltProjectile(gameResult));

                if (i < amount - 1) 
                {
                    yield return new WaitForSeconds(manaDelay);
                }
                else
                {
                    yield return new WaitForSeconds(manaFlightTime);
                }
            }

            // Ends the ability loop 0.3s later on its own timer, without holding back the heal
            // effect and popup.
            Routine.WaitForSeconds(0.3f, () =>
            {
                //END
                heroPawn.EndAbilityLoop(2);
            });

            SpawnEffectAtTile(gameResult.SourceTile, VisualEffectsPoolDataItem.HealEffectAffected);

            yield return new WaitForSeconds(effectToPopupTime);

            int heal = gameResult.AffectedTileDataAmount;

            ShowIconPopup(EffectIconPoolDataItem.Heal, targetPosition, heal);

            yield return new WaitForSeconds(popupToFinishTime);

            onFinished();
        }

        /// <summary>
        /// Spawns a mana-gain effect at the player's UI-derived position. A pooled bolt at 2.5
        /// scale starts 0.5 units above it and moves to 1.2 units above the source tile over
        /// manaFlightTime. Join makes the shrink to 0.5 run alongside the move, not after it.
        /// </summary>
        private IEnumerator FireBoltProjectile(GenericAbilityEffectResult gameResult)
        {
            PlayerType playerType = gameResult.Player.GetPlayerType();
            Vector3 playerPosition = GetWorldPositionFromUI(playerType);

            Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;

            targetPosition += 1.2f * Vector3.up;

            SpawnEffectAtPosition(playerPosition, VisualEffectsPoolDataItem.GenericManaGain);

            Sequence projectilefire = DOTween.Sequence();

            var manaGainEffect = SimplePool.SpawnType<VisualEffectsPoolDataItem>(VisualEffectsPoolDataItem.GenericGainManaBolt, playerPosition + Vector3.up * 0.5f, Quaternion.identity, manaFlightTime);

            manaGainEffect.transform.localScale = 2.5f * Vector3.one;

            projectilefire.Append(manaGainEffect.transform
                .DOMove(targetPosition, manaFlightTime));

            projectilefire.Join(manaGainEffect.transform
                .DOScale(0.5f, manaFlightTime));

            projectilefire.Play();

            yield return projectilefire.WaitForCompletion();
        }

        /// <summary>
        /// Casts a camera ray through a screen point onto a horizontal plane. Unity's Plane(normal,
        /// d) satisfies dot(normal, p) + d = 0, so this plane lies at y = -distance. The bool from
        /// Raycast is ignored; the point is simply origin plus direction times the length it wrote.
        /// </summary>
        private Vector3 GetPositionFromScreenPoint(UnityEngine.Camera camera, Vector3 screenPoint, float distance)
        {
            float rayLength = 0;
            Ray ray = camera.ScreenPointToRay(screenPoint);
            Plane gamePlane = new Plane(Vector3.up, distance);
            gamePlane.Raycast(ray, out rayLength);

            Vector3 origin = ray.origin + ray.direction * rayLength;
            return origin;
        }
    }
}
