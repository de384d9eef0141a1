/*
 * Animates a unit attacking a hero. The hero turns toward the unit; then, for each wave, the taken
 * pawns move toward it, the hero plays its attack, and after the hero's impact time the whole wave
 * is killed. The squad is fully resupplied between waves. Finally the hero turns back along the z
 * axis, the squad is topped up if needed and the strength indicator refreshes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Pelsara.Mirage.Client.Tasks
{
    public class UnitAttacksHeroTask : UnitResultTask
    {
        private Squad squad;
        private AttackResultGroup attackResult;

        public UnitAttacksHeroTask() { }

        protected override void OnCreate()
        {
            base.OnCreate();

            squad = GetComponent<Squad>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            attackResult = new AttackResultGroup(OnAttack, unit, TileObjectType.Hero);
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

            var attackedHero = result.attackResult.Defender as Hero;
            var heroVisuals = visualsManager.Reference.GetHeroVisuals(attackedHero);

            var damage = Mathf.Min(result.attackerDamageResult.Amount, result.defenderDamageResult.Amount);
            var amountOfResupplies = Mathf.CeilToInt((float)damage / Squad.MAX_PAWNS);
            // Points from the hero to the unit, so its negation leads toward the hero.
            Vector3 attackDirection = (unitVisuals.WorldPosition - heroVisuals.WorldPosition).normalized;

            heroVisuals.SpawnedPawn.LookAt(attackDirection, 0.5f);

            for (int i = 0; i < amountOfResupplies; i++)
            {
                var pendingPawns = squad.TakePawns(damage, -attackDirection);
                damage -= pendingPawns.Length;

                for (int j = 0; j < pendingPawns.Length; j++)
                {
                    // Each pawn moves from its own position toward the hero by 0.3 plus 0.04 per
                    // index, e.g. the third pawn (j = 2) moves 0.38.
                    Routine.Start(DoSingleAttack(pendingPawns[j], pendingPawns[j].transform.position - attackDirection * (0.3f + j * 0.04f)));
                }
                heroVisuals.SpawnedPawn.Attack();
                // Deaths follow the hero's impact time rather than the end of each pawn's move.
                yield return new WaitForSeconds(heroVisuals.SpawnedPawn.ImpactTime);
                for (int j = 0; j < pendingPawns.Length; j++)
                {
                    pendingPawns[j].KillPawn();
                }

                if (i < amountOfResupplies - 1)
                {
                    yield return squad.FullResupply(attackDirection, 0.004f);
                }
            }

            var isLocalPlayer = unit.Controller.GetPlayerType() == PlayerType.LocalPlayer;
            // The hero faces -z when the attacker is the local player and +z otherwise, the
            // reverse of the forward direction used against bases.
            Vector3 opponentDirection = new Vector3(0, 0, isLocalPlayer ? -1 : 1);
            heroVisuals.SpawnedPawn.LookAt(opponentDirection, 0.5f);

            yield return new WaitForRoutines(routineWaitList);

            if (squad.IsResupplyNeeded())
            {
                squad.RequestResupply();
            }

            unitVisuals.UpdateStrengthIndicator();
        }

        private IEnumerator DoSingleAttack(Pawn pawn, Vector3 movePosition)
        {
            yield return Routine.Start(pawn.MoveAttack(movePosition, 0f, DG.Tweening.Ease.Linear));
            // We can't kill pawn here, because first we need to make sure that the adjacent unit had one pawn returned to him. This must be done in attack finished sequence
        }
    }
}
