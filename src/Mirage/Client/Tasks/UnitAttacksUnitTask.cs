/*
 * Animates one unit attacking another. Each wave pairs pawns of the attacking squad with the
 * closest pawns of the defending squad. Each attacker runs at its partner and both die, and both
 * squads are fully resupplied between waves. After a cooldown and after every pair's routine ends,
 * the attacker is topped up if needed, the defender is always asked for resupply, and both
 * strength indicators refresh.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using Object = UnityEngine.Object;
using System;
using Pelsara.Framework.Audio;

namespace Pelsara.Mirage.Client.Tasks
{
    public class UnitAttacksUnitTask : UnitResultTask
    {
        private ServiceReference<IGameService> gameService;

        private Squad squad;
        private AttackResultGroup attackResult;

        public UnitAttacksUnitTask() { }

        protected override void OnCreate()
        {
            base.OnCreate();

            squad = GetComponent<Squad>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            attackResult = new AttackResultGroup(OnAttack, unit, TileObjectType.Unit);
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

            var unitDefender = result.attackResult.Defender as Unit;
            var defenderVisuals = visualsManager.Reference.GetUnitVisuals(unitDefender);

            var damage = Mathf.Min(result.attackerDamageResult.Amount, result.defenderDamageResult.Amount);
            // The damage only sets the number of waves; how many pairs fight per wave comes from
            // TakeClosestAttackPairs.
            var amountOfResupplies = Mathf.CeilToInt((float)damage / Squad.MAX_PAWNS);

            Vector3 attackDirection = (unitVisuals.WorldPosition - defenderVisuals.WorldPosition).normalized;

            for (int i = 0; i < amountOfResupplies; i++)
            {
                var attacks = Squad.TakeClosestAttackPairs(squad, defenderVisuals.Squad);

                for (int j = 0; j < attacks.Length; j++)
                {
                    // These routines are collected so the final wait covers every pair.
                    routineWaitList.Add(Routine.Start(DoSingleAttack(attacks[j])));
                    yield return new WaitForSeconds(0.04f);
                }

                if (i < amountOfResupplies - 1)
                {
                    // A short pause, then both squads are refilled one after the other for the
                    // next wave.
                    yield return new WaitForSeconds(0.1f);
                    yield return squad.FullResupply(attackDirection, 0.004f);
                    yield return defenderVisuals.Squad.FullResupply(attackDirection, 0.004f);
                }
            }
            yield return new WaitForSeconds(0.15f); // cooldown before all units are put back to place
            yield return new WaitForRoutines(routineWaitList);

            if (squad.IsResupplyNeeded())
            {
                squad.RequestResupply();
            }

            // The defender is asked unconditionally, the attacker only when IsResupplyNeeded
            // holds.
            defenderVisuals.Squad.RequestResupply();

            unitVisuals.UpdateStrengthIndicator();
            defenderVisuals.UpdateStrengthIndicator();
        }

        private IEnumerator DoSingleAttack(Squad.AttackPair attack)
        {
            // The attacker stops 0.05 short of the defending pawn; both pawns die only after the
            // move.
            yield return Routine.Start(attack.attacker.MoveAttack(attack.defender.transform.position, 0.05f, DG.Tweening.Ease.OutQuad));
            attack.attacker.KillPawn();
            attack.defender.KillPawn();
        }
    }
}
