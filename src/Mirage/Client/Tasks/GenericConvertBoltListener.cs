/*
 * Plays a converting bolt animation for an ability result. Bolts fly from a start position to
 * every affected tile, and after boltDuration seconds a convert effect spawns on each tile and the
 * pawns standing there are handed to that effect's rotator. OnResultActivated starts the coroutine
 * only when at least one tile is affected. onFinished is then called a further turnToFinishTime
 * seconds later, so the caller waits boltDuration + turnToFinishTime in total (2 seconds with the
 * defaults).
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Pooling;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
  public class GenericConvertBoltListener : GenericEffectListener
  {
    [SerializeField] private float boltDuration = 1f;
    [SerializeField] private float boltTargetHeightOffset = 1;
    [SerializeField] private float turnToFinishTime = 1;
    
    public override bool ShowTrigger { get { return true; } }
    
    public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      // An empty result skips the animation but still reports completion, so the caller is not
      // left waiting.
      if (gameResult.AffectedTiles.Length <= 0) {
        onFinished();
        return;
      }
      Routine.Start(ShowEffect(gameResult, onFinished));
    }
    
    private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      Vector3 startPosition = GetStartPosition(gameResult);
      Vector3[] targetPositions = GetTargetPositions(gameResult);
      Routine[] boltRoutines = FireBolts(startPosition, targetPositions, Pooling.VisualEffectsPoolDataItem.GenericConvertBolt, 0.1f, boltTargetHeightOffset, 0f, boltDuration, 2f);

      // Waits on the configured flight time rather than on the returned bolt routines.
      yield return new WaitForSeconds(boltDuration);

      for (int i = 0; i < gameResult.AffectedTiles.Length; i++) {
        Vector3 position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
        PoolMember effect = SimplePool.SpawnType(Pooling.VisualEffectsPoolDataItem.GenericConvert, position + (Vector3.up * 0.1f));
        PlayAbilityEffect playAbilityEffect = effect.GetComponent<PlayAbilityEffect>();
        Routine.Start(playAbilityEffect.TriggerStartEffectRoutine(0f, turnToFinishTime));

        // A unit tile contributes every pawn in its squad, and the unit is checked first. A hero
        // tile contributes its single spawned pawn. A tile with neither passes an empty list to
        // the rotator.
        List<Transform> objectsToRotationAnimate = new List<Transform>();
        if (gameResult.AffectedTiles[i].Unit != null) {
          Squad squad = visualsManager.Reference.GetUnitVisuals(gameResult.AffectedTiles[i].Unit).Squad;
          for (int tempIndex = 0; tempIndex < squad.PawnList.Count; tempIndex++) {
            objectsToRotationAnimate.Add(squad.PawnList[tempIndex].transform);
          }
        } else if (gameResult.AffectedTiles[i].Hero != null) {
            objectsToRotationAnimate.Add(visualsManager.Reference.GetHeroVisuals(gameResult.AffectedTiles[i].Hero).SpawnedPawn.transform);
        }
        Routine.Start(effect.GetComponent<ConvertRotator>().SetParentForRotationAnimation(objectsToRotationAnimate));
      }
      
      // The rotation routines are not awaited: completion is timed by turnToFinishTime, the same
      // value given to the effect's finish timing.
      yield return new WaitForSeconds(turnToFinishTime);
      onFinished();
    }
  }
}
