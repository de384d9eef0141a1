/*
 * Plays a confinement result by dropping a net on each affected tile in turn, carrying that tile's
 * pawns along in the net's rotation animation and showing a damage popup once the net's start
 * effect has been yielded on. Nets are handled one after another while each net's rotation keeps
 * running in its own routine, and the outer routine ends only after all of them finish.
 * OnResultActivated hooks onFinished to the end of that outer routine instead of passing it into
 * the coroutine.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using Pelsara.Pooling;
using Pelsara.Mirage.Pooling;
using System.Collections.Generic;
using System;

namespace Pelsara.Mirage.Client.Tasks
{
    //
    // VISUAL:
    // - net spawns on each target and takes its pawns along
    // - start effect on the net
    // - popupDelay
    // - popup damage on the target
    // - wait
    // - wait for all nets to finish
    // - finish
    //

    public class ConfinementEffectListener : GenericEffectListener
    {
        [SerializeField]
        float
            jumpHeight = 0.2f;
        [SerializeField]
        float
            jumpDuration = 0.2f;
        /// <summary>
        /// Passed as the length of each net's start effect.
        /// </summary>
        [SerializeField]
        float
            animationDuration = 3;
        /// <summary>
        /// Pause after each popup before the next net is spawned.
        /// </summary>
        [SerializeField]
        float
            timeBeforeFall = 0.2f;
        [SerializeField]
        float
            timeBeforePopup = 0.01f;


        #region Public API

        public override bool
        ShowTrigger
        {
            get { return true; }
        }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            // With no affected tiles no routine is started and the callback fires at once, so the
            // caller is not left waiting.
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished.Invoke();
                return;
            }

            Routine routine = Routine.Start(ShowEffect(gameResult));
            routine.OnEndedEvent += onFinished;

        }

        #endregion

        #region Subroutines

        System.Collections.IEnumerator ShowEffect(GenericAbilityEffectResult gameResult)

        {
            // Holds each net's rotation routine so the final wait can cover all of them.
            Routine[] routines = new Routine[gameResult.AffectedTiles.Length];

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                //Spawn net
                Vector3 startPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                // Spawned 0.1 units above the tile's position.
                PoolMember effect = SimplePool.SpawnType(
                    VisualEffectsPoolDataItem.Confinement,
                    startPosition + Vector3.up * 0.1f,
                    Quaternion.identity,
                    0);

                List<Transform> pawnTransforms = new List<Transform>();

                // A unit adds every pawn of its squad, otherwise a hero adds its one spawned pawn;
                // a tile with neither still gets a net, with an empty pawn list.
                if (gameResult.AffectedTiles[i].Unit != null)
                {
                    Squad squad = visualsManager.Reference.GetUnitVisuals(gameResult.AffectedTiles[i].Unit).Squad;
                    for (int c = 0; c < squad.PawnList.Count; ++c)
                    {
                        pawnTransforms.Add(squad.PawnList[c].transform);
                    }
                }
                else if (gameResult.AffectedTiles[i].Hero != null)
                {
                    pawnTransforms.Add(visualsManager.Reference.GetHeroVisuals(gameResult.AffectedTiles[i].Hero).SpawnedPawn.transform);
                }
                //Animate the pawns along with the net
                routines[i] = Routine.Start(
                    effect.GetComponent<ConvertRotator>().SetParentForRotationAnimation(pawnTransforms));
                // The rotation routine just started is not waited on here; only the start effect
                // is yielded on before the popup, with 0.2 passed ahead of animationDuration.
                PlayAbilityEffect abilityEffect = effect.GetComponent<PlayAbilityEffect>();
                yield return Routine.Start(abilityEffect.TriggerStartEffectRoutine(0.2f, animationDuration));
                //Spawn popup
                yield return new WaitForSeconds(timeBeforePopup);
                ShowIconPopup(
                    EffectIconPoolDataItem.Damage,
                    startPosition,
                    gameResult.AffectedTileData[i]);
                yield return new WaitForSeconds(timeBeforeFall);
            }

            // Waits for every net's rotation, including those started earlier in the loop, before
            // the routine ends and onFinished fires.
            yield return new WaitForRoutines(routines);
        }
    

        #endregion
    }
}
