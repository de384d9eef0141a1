/*
 * Shows the curse-of-strings effect on every affected tile. For each tile it spawns a pooled
 * effect 0.1 above the tile and starts its start-effect routine. It then hands the effect's
 * ConvertRotator the transforms of the unit's squad pawns or, failing that, the hero's spawned
 * pawn. onFinished is attached to the end event of the ShowEffect routine, so it fires only after
 * every start-effect routine ends. The rotator routines are not waited on.
 */
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.AbilityGraphics;
using Pelsara.Mirage.Pooling;
using Pelsara.Pooling;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class CurseOfStringsEffectListener : GenericEffectListener
    {

        public override bool ShowTrigger { get { return true; } }

        public override void OnResultActivated(GenericAbilityEffectResult gameResult, Action onFinished)
        {
            if (gameResult.AffectedTiles.Length <= 0)
            {
                onFinished();
                return;
            }
            Routine routine = Routine.Start(ShowEffect(gameResult));
            routine.OnEndedEvent += onFinished;
        }

        private IEnumerator ShowEffect(GenericAbilityEffectResult gameResult)
        {
            var routines = new Routine[gameResult.AffectedTiles.Length];
            for (int i = 0; i < gameResult.AffectedTiles.Length; i++)
            {
                var position = visualsManager.Reference.GetTileVisuals(gameResult.AffectedTiles[i]).transform.position;
                var effect = SimplePool.SpawnType(VisualEffectsPoolDataItem.CurseOfStrings, position + Vector3.up * 0.1f);
                var playEffect = effect.GetComponent<PlayAbilityEffect>();
                routines[i] = Routine.Start(playEffect.TriggerStartEffectRoutine(0f, 3f));
                var transformList = new List<Transform>();
                // A unit takes precedence over a hero, and a tile with neither passes an empty
                // list, so the rotator moves nothing for it.
                if (gameResult.AffectedTiles[i].Unit != null)
                {
                    var squad = visualsManager.Reference.GetUnitVisuals(gameResult.AffectedTiles[i].Unit).Squad;
                    for(int j = 0; j < squad.PawnList.Count; j++)
                    {
                        transformList.Add(squad.PawnList[j].transform);
                    }
                } else if (gameResult.AffectedTiles[i].Hero != null)
                {
                    transformList.Add(visualsManager.Reference.GetHeroVisuals(gameResult.AffectedTiles[i].Hero).SpawnedPawn.transform);
                }
                Routine.Start(effect.GetComponent<ConvertRotator>().SetParentForRotationAnimation(transformList));

            }
            yield return new WaitForRoutines(routines);

        }
    }
}
