/*
 * Fires one damage bolt per affected tile from a shared start point and spawns a destroy effect
 * where each bolt lands. Each bolt's routine is wrapped in a promise whose continuation spawns
 * that effect. Promise.All joins these promises, so onFinished runs only after every bolt has
 * finished and its effect has spawned. An empty result reports completion at once.
 */
using System;
using System.Collections.Generic;
using Pelsara.Pooling;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Promises;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
  public class GenericDestroyBoltListener : GenericEffectListener
  {
    public override bool ShowTrigger { get { return true; } }
    
    public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
    {
      if (gameResult.AffectedTiles.Length <= 0) {
        onFinished();
        return;
      }

      FireBolts(gameResult).Done(onFinished);      
    }

    private IPromise FireBolts(GenericAbilityEffectResult gameResult)
    {
      Vector3 startPosition = Vector3.zero;
      // OnPlay abilities start at the acting player's base position; any other trigger type starts
      // from the source tile's visuals.
      switch (gameResult.AbilityTriggerType)
      {
        case Configs.AbilityTriggers.AbilityTriggerType.OnPlay:
          startPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.Player.GetPlayerType());
          break;
        default:
          startPosition = visualsManager.Reference.GetTileVisuals(gameResult.SourceTile).transform.position;
          break;
      }

      List<IPromise> boltPromises = new List<IPromise>();
      
      for (int i = 0; i < gameResult.AffectedTiles.Length; i++) {
        Vector3 targetPosition = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
        // Tiles holding a base are aimed at their controller's base position instead of the tile itself.
        if (gameResult.AffectedTiles[i].Base != null) {
          targetPosition = abilityEffectsService.Reference.GetPlayerBasePosition(gameResult.AffectedTiles[i].Base.Controller.GetPlayerType());
        }
        // The bolt object spawns half a unit above the start, while its routine receives the
        // unraised start and target positions.
        Vector3 spawnPosition = startPosition + Vector3.up * 0.5f;
        PlayBoltEffect bolt = SimplePool.SpawnType(Pooling.VisualEffectsPoolDataItem.GenericDamageBolt, spawnPosition).GetComponent<PlayBoltEffect>();
        // targetPosition is a fresh local in each iteration, so each continuation captures its own
        // tile's target rather than the last one.
        boltPromises.Add(Promise.Routine(bolt.TriggerStartEffectRoutine(startPosition, targetPosition)).Then(() => {
          SpawnEffectAtPosition(targetPosition, Pooling.VisualEffectsPoolDataItem.GenericDestroyEffect);
        }));
      }
      
      return Promise.All(boltPromises);
    }
  }
}
