/*
 * Plays a three-stage spawn animation for a generic ability result. First, chains run from the
 * extra source tiles toward the main source tile. Then bolts fly from the source to every affected
 * tile, and a shape effect appears where each bolt landed. Each stage starts only after all
 * routines of the previous stage end. onFinished runs once, after the final effectToFinishTime
 * wait. Results with no affected tiles skip the animation and call onFinished straight away.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using System;
using System.Collections;
using UnityEngine;
using Pelsara.Framework.Routines;

namespace Pelsara.Mirage.Client.Tasks
{ 
    public class ChainsToSpawnBoltEffectListener : GenericEffectListener
    {
        [SerializeField]
        private float chainsDuration = 1f;

        [SerializeField]
        private float boltDuration = .5f;

        [SerializeField]
        private float effectToFinishTime = .1f;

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
            var sourcePosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
            var chainsRoutines = new Routine[gameResult.SourceTiles.Length];
            // The loop starts at index 1, so SourceTiles[0] gets no chains effect and its slot in
            // chainsRoutines is left unset.
            for (int i = 1; i < gameResult.SourceTiles.Length; i++)
            {
                var chainsPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTiles[i]).transform.position;
                chainsRoutines[i] = SpawnChains(chainsPosition, sourcePosition, VisualEffectsPoolDataItem.GenericSpawnChains, 0.2f, 0.2f, 0f, chainsDuration);
            }
            yield return new WaitForRoutines(chainsRoutines);

            var boltRoutine = new Routine[gameResult.AffectedTiles.Length];
            // Landing points are kept so that the shape effects of the last stage appear exactly
            // where each bolt was aimed.
            var boltPosition = new Vector3[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                boltPosition[i] = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                boltRoutine[i] = FireBolt(sourcePosition, boltPosition[i], VisualEffectsPoolDataItem.GenericSpawnBolt, 0.5f, 0.1f, 0f, boltDuration, 2f);
            }
            yield return new WaitForRoutines(boltRoutine);

            for(int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                SpawnEffectAtPosition(boltPosition[i], VisualEffectsPoolDataItem.GenericSpawnShape, .05f, 0f);               
            }
            yield return new WaitForSeconds(effectToFinishTime);
            onFinished();
        }
    }
}
