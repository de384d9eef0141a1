/*
 * Plays the egg's ability by destroying the building on the source tile with its ability animation
 * trigger. It plays an optional random sound, then calls onFinished after effectTime. Results with
 * no affected tiles finish at once and leave the building untouched.
 */
using UnityEngine;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using System;
using System.Collections;
using Audio = Pelsara.Framework.Audio;

namespace Pelsara.Mirage.Client.Tasks
{
    public class EggAbilityEffectListener : GenericEffectListener
    {
        /// <summary>
        /// Optional sound group. When it is left null the sound step is skipped.
        /// </summary>
        [SerializeField]
        private Pelsara.Framework.Audio.AudioGroup audio = null;
        [SerializeField]
        private float effectTime = 0.5f;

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
            IAbilityEffectData destroyEffectData = gameResult[AbilityEffectType.Destroy];

            Building building = gameResult.SourceTile.Building;
            Graphics.BuildingVisuals buildingVisuals = visualsManager.Reference.GetBuildingVisuals(building);

            // The building object's own AbilityAnimationTrigger is handed to DestroyBuilding, so
            // the animation used comes from the building prefab.
            buildingVisuals.DestroyBuilding(buildingVisuals.BuildingObject.AbilityAnimationTrigger);

            if (audio != null) audio.PlayRandom();

            yield return new WaitForSeconds(effectTime);

            onFinished();
        }
    }
}
