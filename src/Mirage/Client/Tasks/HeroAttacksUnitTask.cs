/*
 * Animates a hero cutting through a unit's squad in waves. AttackRoutine takes the smaller of the
 * two damage amounts as the number of pawns to remove and splits it into waves of at most
 * Squad.MAX_PAWNS. For each wave it takes pawns, plays the hero's attack, kills those pawns at
 * impact, and fully resupplies the squad between waves. Afterward the squad resupplies if needed
 * and its strength indicator is updated.
 */
using System;
using System.Collections;
using DG.Tweening;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    public class HeroAttacksUnitTask : HeroResultTask {
        private AttackResultGroup attackResult;

        protected override void OnInitialize() {
            base.OnInitialize();
            attackResult = new AttackResultGroup(OnAttack, hero, TileObjectType.Unit);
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
            var attackedUnit = (Unit) result.attackResult.Defender;
            var unitVisuals = visualsManager.Reference.GetUnitVisuals(attackedUnit);

            // The pawns to remove are the smaller of the attacker and defender damage results.
            var damage = Mathf.Min(result.attackerDamageResult.Amount, result.defenderDamageResult.Amount);
            // Float division followed by a ceiling: if MAX_PAWNS were 5, damage 7 would give 2
            // waves, and damage 0 gives no waves.
            var amountOfResupplies = Mathf.CeilToInt((float) damage / Squad.MAX_PAWNS);
            
            var attackDirection = (unitVisuals.WorldPosition - heroVisuals.WorldPosition).normalized;
            // The hero steps 0.45 units toward the unit before the first wave.
            yield return heroVisuals.SpawnedPawn.MovePawn(heroVisuals.WorldPosition + attackDirection * 0.45f, Ease.Linear);

            for (var attackCounter = 0; attackCounter < amountOfResupplies; attackCounter++) {
                // damage is the count still to remove; it drops by the number of pawns actually
                // taken, so the next wave asks only for the rest.
                var takenPawns = unitVisuals.Squad.TakePawns(damage, -attackDirection);
                damage -= takenPawns.Length;

                heroVisuals.SpawnedPawn.Attack();
                yield return new WaitForSeconds(heroVisuals.SpawnedPawn.ImpactTime);

                for (var pawnIndex = 0; pawnIndex < takenPawns.Length; pawnIndex++) {
                    takenPawns[pawnIndex].KillPawn();
                }

                // There is no full resupply after the last wave; the needed-resupply check after
                // the loop handles that case.
                if (attackCounter < amountOfResupplies - 1)
                    yield return unitVisuals.Squad.FullResupply(attackDirection);
            }

            if (unitVisuals.Squad.IsResupplyNeeded())
                yield return unitVisuals.Squad.RequestResupply();
            unitVisuals.UpdateStrengthIndicator();
        }
    }
}
