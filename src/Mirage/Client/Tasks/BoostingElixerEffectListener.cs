/*
 * Plays a boosting elixir result as a timed sequence: an effect on the first affected tile, chains
 * from that tile to each other one, then a heal effect and a heal popup on every affected tile,
 * then the completion callback. Tile world positions are looked up once into fxPositions and
 * reused by every later stage. Four of the serialized delays are waited on, each 1 second by
 * default, so about four seconds pass before onFinished runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Pooling;
using UnityEngine;


namespace Pelsara.Mirage.Client.Tasks
{
    //
    // VISUAL:
    // - spawn effect on the first tile
    // - chains from the first tile to the other tiles
    // - heal effect on every tile
    // - heal popups
    // - finish
    //

    public class BoostingElixerEffectListener : GenericEffectListener
    {
        /// <summary>
        /// chainsDuration is only handed to the chain effects and is never waited on;
        /// chainsToHealTime alone decides when the heal effects start.
        /// </summary>
        [SerializeField]
        float
            effectToChainTime = 1.0f,
            chainsDuration = 1.0f,
            chainsToHealTime = 1.0f,
            healToPopupTime = 1.0f,
            popupToFinishTime = 1.0f;


        public BoostingElixerEffectListener()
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
            Routine.Start(ShowEffect(gameResult, onFinished));
        }


        IEnumerator ShowEffect(
            GenericAbilityEffectResult gameResult,
            Action onFinished)
        {
            // Index 0 is read without a check, so the result must hold at least one affected tile;
            // that first tile is the origin of every chain.
            Vector3[] fxPositions = new Vector3[gameResult.AffectedTiles.Length];
            fxPositions[0] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[0]).transform.position;

            SpawnEffectAtPosition(
                fxPositions[0],
                VisualEffectsPoolDataItem.BoostingElixer,
                duration : 2.5f);

            yield return new WaitForSeconds(effectToChainTime);

            //Spawn main spell chains
            for (int i = 1; i < gameResult.AffectedTiles.Length; i++)
            {
                fxPositions[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;

                SpawnChains(
                    fxPositions[0],
                    fxPositions[i],
                    VisualEffectsPoolDataItem.KindredsGraceChain,
                    0.2f,
                    0.2f,
                    0,
                    chainsDuration);
            }

            yield return new WaitForSeconds(chainsToHealTime);
            //Spawn effects
            for  (int i = 0; i < gameResult.AffectedTiles.Length; i++)
                SpawnEffectAtPosition(
                    fxPositions[i],
                    VisualEffectsPoolDataItem.HealEffectAffected,
                    duration : 1.0f);

            yield return new WaitForSeconds(healToPopupTime);
            //Show each popup
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
                ShowIconPopup(
                    EffectIconPoolDataItem.Heal,
                    fxPositions[i],
                    gameResult.AffectedTileData[i]);

            yield return new WaitForSeconds(popupToFinishTime);
            onFinished();
        }
    }
}
