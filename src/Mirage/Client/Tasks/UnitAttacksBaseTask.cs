/*
 * Animates a unit attacking a base. An AttackResultGroup for base targets calls OnAttack, which
 * runs AttackRoutine and completes the queued result when the routine ends. The routine switches
 * on the base's attack visuals, then sends pawns forward in waves, with a full resupply between
 * waves. It switches the visuals off after a short delay.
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
    public class UnitAttacksBaseTask : UnitResultTask
    {
        private Squad squad;
        private AttackResultGroup attackResult;

        public UnitAttacksBaseTask() { }

        protected override void OnCreate()
        {
            base.OnCreate();

            squad = GetComponent<Squad>();
        }

        protected override void OnInitialize()
        {
            base.OnInitialize();

            // Created after the base initialization; OnReset expects it to exist.
            attackResult = new AttackResultGroup(OnAttack, unit, TileObjectType.Base);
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
            var attackedBase = result.attackResult.Defender as Base;
            var baseVisuals = visualsManager.Reference.GetBaseVisuals(attackedBase);
            baseVisuals.ActivateAttack(Mathf.RoundToInt(unitVisuals.WorldPosition.x) - 1);

            // The animated damage is the smaller of the two reported amounts.
            var damage = Mathf.Min(result.attackerDamageResult.Amount, result.defenderDamageResult.Amount);
            // Example: with MAX_PAWNS of 10, damage 25 gives ceil(2.5) = 3 waves. Zero damage
            // gives no waves, so only the closing delay runs.
            var amountOfResupplies = Mathf.CeilToInt((float)damage / Squad.MAX_PAWNS);

            var isLocalPlayer = unit.Controller.GetPlayerType() == PlayerType.LocalPlayer;
            // Forward is +z for the local player and -z otherwise; pawns run 0.7 along it.
            Vector3 attackDirection = new Vector3(0, 0, isLocalPlayer ? 1 : -1);
            var attackPosition = unitVisuals.WorldPosition + attackDirection * 0.7f;

            for (int i = 0; i < amountOfResupplies; i++)
            {
                // Requests all remaining damage, then subtracts what was actually taken so the
                // next wave asks for the rest.
                var pendingPawns = squad.TakePawns(damage, default(Vector3));
                damage -= pendingPawns.Length;

                for (int j = 0; j < pendingPawns.Length; j++)
                {
                    // Each pawn's run is not awaited; only the 0.04 s stagger is.
                    Routine.Start(DoSingleAttack(pendingPawns[j], attackPosition));
                    yield return new WaitForSeconds(0.04f);
                }

                // There is no resupply after the last wave.
                if (i < amountOfResupplies - 1)
                {
                    yield return squad.FullResupply(attackDirection, 0.004f);
                }
            }

            // charge up delay
            yield return new WaitForSeconds(0.5f);
            baseVisuals.DeactivateAttack();
        }

        private IEnumerator DoSingleAttack(Pawn pawn, Vector3 movePosition)
        {
            yield return Routine.Start(pawn.MovePawn(movePosition, true));
            // The pawn dies when it reaches the attack position.
            pawn.KillPawn();
        }
    }
}
