/*
 * Animates two heroes fighting each other. It uses the register-on-initialize, detach-on-reset and
 * run-then-finish pattern of the other hero attack tasks, here for hero targets. Both pawns turn
 * to face each other and then attack together.
 */
using System;
using System.Collections;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Graphics;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks {
    public class HeroAttacksHeroTask : HeroResultTask {
        private AttackResultGroup attackResult;

        protected override void OnInitialize() {
            base.OnInitialize();
            attackResult = new AttackResultGroup(OnAttack, hero, TileObjectType.Hero);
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
            var attackedHero = (Hero) result.attackResult.Defender;
            var attackedHeroVisuals = visualsManager.Reference.GetHeroVisuals(attackedHero);
            
            // This points from the defender to the attacker: the defender looks along it and the
            // attacker along its negation, so each faces the other.
            var attackDirection = (heroVisuals.WorldPosition - attackedHeroVisuals.WorldPosition).normalized;
            attackedHeroVisuals.SpawnedPawn.LookAt(attackDirection, 0.3f);
            heroVisuals.SpawnedPawn.LookAt(-attackDirection, 0.3f);
            yield return new WaitForSeconds(0.2f);

            heroVisuals.SpawnedPawn.Attack();
            attackedHeroVisuals.SpawnedPawn.Attack();
            // The wait uses the defender's ImpactTime when the attacking hero's strength is zero
            // or below, otherwise the attacker's; onFinished follows this wait.
            yield return new WaitForSeconds(hero.Strength <= 0 ? attackedHeroVisuals.SpawnedPawn.ImpactTime : heroVisuals.SpawnedPawn.ImpactTime);
        }
    }
}
