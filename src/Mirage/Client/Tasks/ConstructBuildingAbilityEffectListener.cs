/*
 * Plays a building ability result: the building on the source tile animates, chains run from one
 * start position to every affected tile, and then heal effects, heal popups and the callback
 * follow with serialized delays between them. OnResultActivated checks the result first and starts
 * the coroutine only when there is a source tile and at least one affected tile. Destination
 * positions are looked up once while spawning chains and reused by the heal and popup stages.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    //
    // VISUAL:
    // - triggers the building ability animation on the source tile
    // - chains spawn to every affected tile
    // - heal effect on the affected tiles
    // - popup
    // - finish
    //

    public class ConstructBuildingAbilityEffectListener : GenericEffectListener
    {
        /// <summary>
        /// chainsDuration is only handed to the chain effects; startToImpactTime alone decides when
        /// heals appear, so with the defaults heals start at 0.5 s while the chains are given 1.5
        /// s.
        /// </summary>
        [SerializeField]
        float
            chainsDuration = 1.5f,
            startToImpactTime = 0.5f,
            impactToPopupTime = 0.3f,
            popupToFinishTime = 0.2f;


        public ConstructBuildingAbilityEffectListener()
        {
        }


        public override bool
            ShowTrigger
        {
            get { return true; }
        }


        public override void OnResultActivated(
            GenericAbilityEffectResult gameResult,
            Action onFinished)
        {
            // Either case ends at once through onFinished, which also keeps ShowLink from reading
            // a null SourceTile.
            if (gameResult.AffectedTiles.Length <= 0 || gameResult.SourceTile == null)
            {
                onFinished.Invoke();
                return;
            }

            Routine.Start(ShowLink(gameResult, onFinished));
        }


        IEnumerator ShowLink(
            GenericAbilityEffectResult gameResult,
            Action onFinished)
        {
            TriggerBuildingAbilityAnimation(gameResult.SourceTile);
            // GetStartPosition comes from the base listener; every chain starts from this one
            // point.
            Vector3 startPosition = GetStartPosition(gameResult);
            Vector3[] destPositions = new Vector3[gameResult.AffectedTiles.Length];

            for (int i = 0; i < destPositions.Length; i++)
            {
                destPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                SpawnChains(
                    startPosition,
                    destPositions[i],
                    VisualEffectsPoolDataItem.ConstructBuildingChain,
                    0.2f,
                    0.2f,
                    0,
                    chainsDuration);
            }

            yield return new WaitForSeconds(startToImpactTime);

            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
                SpawnEffectAtPosition(
                    destPositions[i],
                    VisualEffectsPoolDataItem.HealEffectAffected,
                    duration : 1.0f);

            yield return new WaitForSeconds(impactToPopupTime);

            // AffectedTileData is read by the same index, so it must be at least as long as
            // AffectedTiles.
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
                ShowIconPopup(
                    EffectIconPoolDataItem.Heal,
                    destPositions[i],
                    gameResult.AffectedTileData[i]);

            yield return new WaitForSeconds(popupToFinishTime);

            onFinished();
        }
    }
}
