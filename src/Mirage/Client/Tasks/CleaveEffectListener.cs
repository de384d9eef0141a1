/*
 * Plays a cleave result: the serialized effect type on the source tile, then after
 * startToEffectTime a damage popup on each affected tile, then onFinished after a short pause.
 * Popup positions come from GetTargetPositions in the base listener and are matched to
 * AffectedTileData by index.
 */
using System.Collections;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Pooling;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    //
    // VISUAL:
    // - effect on the source tile
    // - damage popups on the targets
    // - finish
    //

    public class CleaveEffectListener : GenericEffectListener
    {
        ServiceReference<IGrid> grid;

        /// <summary>
        /// Chosen in the inspector, so one listener class can show different cleave visuals.
        /// </summary>
        [SerializeField]
        VisualEffectsPoolDataItem effectType;
        [SerializeField]
        float
            effectDuration = 1.5f,
            startToEffectTime = 1.0f,
            effectToPopupTime = 1.0f,
            popupTimeToFinish = 0.2f;


        public CleaveEffectListener()
        {
        }


        public override bool
            ShowTrigger
        {
            get { return true; }
        }


        public override void OnResultActivated(
            Results.GenericAbilityEffectResult gameResult,
            System.Action onFinished)
        {
            Routine.Start(ShowEffect(gameResult, onFinished));
        }


        IEnumerator ShowEffect(
            Results.GenericAbilityEffectResult gameResult,
            System.Action onFinished)
        {
            //Show effect on the source tile
            SpawnEffectAtTile(
                gameResult.SourceTile,
                effectType,
                0,
                0,
                effectDuration);

            yield return new WaitForSeconds(startToEffectTime);

            // Indexed by the same counter as AffectedTiles, so it must give at least one position
            // per affected tile.
            Vector3[] targetPositions = GetTargetPositions(gameResult);

            //Show damage popups on the targeted units
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
                ShowIconPopup(EffectIconPoolDataItem.Damage, targetPositions[i], gameResult.AffectedTileData[i]);

            yield return new WaitForSeconds(popupTimeToFinish);

            onFinished();
        }
    }
}
