/*
 * Animates a unit attacking a building, driven by an AttackResultGroup for building targets. Pawns
 * are taken in waves sized by the damage; each runs toward the building and dies near it. The
 * building's attack animation starts with the first pawn of each wave, and the squad is fully
 * resupplied between waves. Afterwards the squad is topped up if needed, the building animation
 * stops and the strength indicator refreshes, and only then is the queued result completed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Pelsara.Mirage.Client.Tasks
{
    public class UnitAttacksBuildingTask : UnitResultTask
    {
        private Squad squad;
        private AttackResultGroup attackResult;

        public UnitAttacksBuildingTask() { }

        protected override void OnCreate()
        {
            base.OnCreate();

            squad = GetComponent<Squad>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            attackResult = new AttackResultGroup(OnAttack, unit, TileObjectType.Building);
        }

        public override void OnReset()
        {
            attackResult.RemoveListeners();
            attackResult = null;
        }

        private void OnAttack(AttackResultGroup result, Action onFinished)
        {
            var routine = Routine.Start(AttackRoutine(result), this);
            routine.OnFinishedEvent += onFinished;
        }

        public IEnumerator AttackRoutine(AttackResultGroup result)
        {
            var routineWaitList = new List<Routine>();

            var attackedBuilding = result.attackResult.Defender as Building;
            var buildingVisuals = visualsManager.Reference.GetBuildingVisuals(attackedBuilding);

            // Smaller of the two amounts; with MAX_PAWNS of 10, damage 12 gives 2 waves.
            var damage = Mathf.Min(result.attackerDamageResult.Amount, result.defenderDamageResult.Amount);
            var amountOfResupplies = Mathf.CeilToInt((float)damage / Squad.MAX_PAWNS);
            // Points from the building to the unit; pawns are taken with its negation, the side
            // toward the building.
            Vector3 attackDirection = (unitVisuals.WorldPosition - buildingVisuals.transform.position).normalized;

            for (int i = 0; i < amountOfResupplies; i++)
            {
                var pendingPawns = squad.TakePawns(damage, -attackDirection);
                damage -= pendingPawns.Length;

                for (int j = 0; j < pendingPawns.Length; j++)
                {
                    // Each pawn stops 0.3 short of the building's position.
                    Routine.Start(DoSingleAttack(pendingPawns[j], buildingVisuals.transform.position, 0.3f));
                    yield return new WaitForSeconds(0.03f);
                    // AttackStart runs after the first pawn's stagger, in every wave.
                    if (j == 0)
                    {
                        buildingVisuals.BuildingObject.AttackStart();
                    }
                }

                if (i < amountOfResupplies - 1)
                {
                    yield return squad.FullResupply(attackDirection, 0.004f);
                }
            }

            yield return new WaitForSeconds(0.3f); // charge up delay
            yield return new WaitForRoutines(routineWaitList);

            // The squad is topped up only when it reports a need, and that request is not awaited.
            if (squad.IsResupplyNeeded())
            {
                squad.RequestResupply();
            }

            buildingVisuals.BuildingObject.AttackStop();
            unitVisuals.UpdateStrengthIndicator();
        }

        private IEnumerator DoSingleAttack(Pawn pawn, Vector3 movePosition, float distanceToPosition)
        {
            yield return Routine.Start(pawn.MoveAttack(movePosition, distanceToPosition, DG.Tweening.Ease.OutQuad));
            // The pawn dies once its move ends.
            pawn.KillPawn();
        }
    }
}
