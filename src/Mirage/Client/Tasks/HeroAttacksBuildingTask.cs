/*
 * Animates a hero attacking a building. It registers for building targets through an
 * AttackResultGroup created in OnInitialize and detached in OnReset. AttackRoutine turns the hero
 * toward the building, then plays the hero's attack and the building's attack state together. It
 * stops the building's state once the pawn's ImpactTime has passed, and OnAttack calls onFinished
 * when that routine finishes.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    public class HeroAttacksBuildingTask : HeroResultTask {
        private AttackResultGroup attackResult;

        protected override void OnInitialize() {
            base.OnInitialize();
            attackResult = new AttackResultGroup(OnAttack, hero, TileObjectType.Building);
        }

        public override void OnReset() {
            attackResult.RemoveListeners();
            attackResult = null;
        }

        private void OnAttack(AttackResultGroup result, Action onFinished) {
            var routine = Routine.Start(AttackRoutine(result), this);
            routine.OnFinishedEvent += onFinished;
        }

        public IEnumerator AttackRoutine(AttackResultGroup result) {
            var attackedBuilding = (Building) result.attackResult.Defender;
            var buildingVisuals = visualsManager.Reference.GetBuildingVisuals(attackedBuilding);
            
            // This vector points from the building to the hero, so the hero looks along its
            // negation, toward the building.
            var attackDirection = (heroVisuals.WorldPosition - buildingVisuals.transform.position).normalized;
            heroVisuals.SpawnedPawn.LookAt(-attackDirection, 0.3f);
            // This gives most of the 0.3s turn time before the attack starts.
            yield return new WaitForSeconds(0.2f);

            heroVisuals.SpawnedPawn.Attack();
            buildingVisuals.BuildingObject.AttackStart();
            yield return new WaitForSeconds(heroVisuals.SpawnedPawn.ImpactTime);

            // The building's attack state lasts exactly the attacking pawn's ImpactTime.
            buildingVisuals.BuildingObject.AttackStop();
        }
    }
}
