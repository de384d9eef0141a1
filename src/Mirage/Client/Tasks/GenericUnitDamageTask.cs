/*
 * Turns damage results reported for this tile object into a pawn-removal animation on its squad.
 * The nested ResultGroup listens on the game result queue. Results in which this object attacks or
 * defends put it into an attack mode that passes over the paired damage and strength-change
 * events. Damage outside that mode records its amount and waits for the matching strength change
 * before invoking the task's callback with a completion action. The task then runs a routine that
 * removes pawns, requests resupply and reformation, and completes the result when it ends.
 * OnInitialize must run before OnReset, since the group is created there.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using Object = UnityEngine.Object;
using Vector3 = UnityEngine.Vector3;

namespace Pelsara.Mirage.Client.Tasks
{
    /// <summary>
    /// Task for taking damage for any type of unit.
    /// </summary>
    public class GenericUnitDamageTask : TileObjectResultTask
    {
        private ServiceReference<IGameService> gameService;
        [SerializeField]
        private StrengthIndicatorSubPrefab strengthIndicator;

        private Squad squad;
        private ResultGroup resultGroup;

        public GenericUnitDamageTask() { }

        protected override void OnCreate()
        {
            base.OnCreate();

            squad = GetComponent<Squad>();
        }

        protected override void OnInitialize()
        {
            // The group registers its listeners in its constructor, so creating it here starts
            // receiving results, filtered to this tileObject.
            resultGroup = new ResultGroup(OnUnitDamage, tileObject);
        }

        public override void OnReset()
        {
            // Unhooks the group's listeners; without this a reset task would keep reacting to
            // results.
            resultGroup.RemoveListeners();
        }

        private void OnUnitDamage(ResultGroup result, Action onFinished)
        {
            var routine = Routine.Start(DirectDamageSequence(result));
            // The queue's onFinished fires only when the whole sequence, including resupply and
            // reformation, has completed.
            routine.OnFinishedEvent += onFinished;
        }

        private IEnumerator DirectDamageSequence(ResultGroup result)
        {
            // Pawns are removed first so the following resupply and reformation work from the
            // reduced squad.
            yield return Routine.Start(RemovePawns(result.damage));
            yield return squad.RequestResupply();
            yield return squad.Reformate();
        }

        private IEnumerator RemovePawns(int amount)
        {
            // TakePawns can return fewer pawns than requested; the shortfall is handled after the
            // loop.
            var pendingPawns = squad.TakePawns(amount, default(Vector3));
            var pawnsTaken = pendingPawns.Length;
            var routineWaitList = new List<Routine>();

            // The indicator counts down once per taken pawn from TotalPawns as read after
            // TakePawns, e.g. 10 with three pawns taken shows 9, 8, 7.
            var strength = squad.TotalPawns;
            for (var i = 0; i < pendingPawns.Length; i++)
            {
                routineWaitList.Add(pendingPawns[i].KillPawn());
                strengthIndicator.Instance.SetStrengthValue(--strength);
                yield return new WaitForSeconds(0.05f);
            }
            // Every kill routine must finish before deciding whether damage remains.
            yield return new WaitForRoutines(routineWaitList);

            // Example: amount 12 with 8 pawns taken leaves 4; if the squad still has pawns it is
            // resupplied and RemovePawns recurses with 4. Recursion ends once all damage is
            // removed or the squad is empty.
            if (amount > pawnsTaken && squad.TotalPawns > 0)
            {
                yield return squad.RequestResupply();
                yield return RemovePawns(amount - pawnsTaken);
            }
        }

        /// <summary>
        /// Collects damage results for one tile object and calls back with the recorded damage once
        /// a non-attack damage is followed by its strength change.
        /// </summary>
        public class ResultGroup : ResultGroup<ResultGroup>
        {
            public TileObjectAttacked attackResult;
            public int damage;

            private ServiceReference<IGameService> gameService;

            /// <summary>
            /// While set, IsNonAttackResult rejects every result, from an attack involving this
            /// object until its second strength-change event.
            /// </summary>
            private bool attackMode;
            /// <summary>
            /// Toggles so that each attack stage advances only on its second event.
            /// </summary>
            private bool firstEventReceived;

            private TileObject tileObject;

            public ResultGroup(Action<ResultGroup, Action> callback, TileObject tileObject) : base(callback)
            {
                this.tileObject = tileObject;

                resultQueue.AddResultListener<TileObjectAttacked>(OnAttack, IsUnitAttack);
                resultQueue.AddResultListener<TileObjectDamaged>(OnNonAttackDamage, IsNonAttackResult);
            }

            public override void RemoveListeners()
            {
                resultQueue.RemoveResultListener<TileObjectAttacked>(OnAttack, IsUnitAttack);
                resultQueue.RemoveResultListener<TileObjectDamaged>(OnNonAttackDamage, IsNonAttackResult);
            }

            private bool IsUnitAttack(TileObjectAttacked gameResult)
            {
                // Matches attacks where this object is either the acting object or the defender.
                return (gameResult.TileObject == tileObject || gameResult.Defender == tileObject);
            }

            private void OnAttack(TileObjectAttacked gameResult)
            {
                attackMode = true;

                // Added without a filter, so damage events for any object are counted.
                resultQueue.AddResultListener<TileObjectDamaged>(OnAttackDamage);
            }

            private void OnAttackDamage(TileObjectDamaged gameResult)
            {
                // The first damage event is skipped and the second moves on to strength changes,
                // so one attack is expected to yield two damage events and then two strength
                // changes.
                if (!firstEventReceived)
                {
                    firstEventReceived = true;
                    return;
                }

                firstEventReceived = false;

                resultQueue.RemoveResultListener<TileObjectDamaged>(OnAttackDamage);
                resultQueue.AddResultListener<TileObjectStrengthChanged>(OnAttackStrengthChanged);
            }

            private void OnAttackStrengthChanged(TileObjectStrengthChanged gameResult)
            {
                if (!firstEventReceived)
                {
                    firstEventReceived = true;
                    return;
                }

                // After the second strength change, attack mode ends and non-attack damage is
                // accepted again.
                attackMode = false;
                firstEventReceived = false;

                resultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnAttackStrengthChanged);
            }

            private bool IsNonAttackResult(ITileObjectResult gameResult)
            {
                // Serves as the filter for both damage and strength-change results, hence the
                // shared interface parameter.
                return !attackMode && gameResult.TileObject == tileObject;
            }

            private void OnNonAttackDamage(TileObjectDamaged gameResult)
            {
                // This is the value the task reads as result.damage.
                damage = gameResult.Amount;

                // Added per damage event and removed on its first match, so each non-attack damage
                // triggers the callback once.
                resultQueue.AddResultListener<TileObjectStrengthChanged>(OnNonAttackStrengthChanged, IsNonAttackResult);
            }

            private void OnNonAttackStrengthChanged(TileObjectStrengthChanged gameResult, Action onFinished)
            {
                resultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnNonAttackStrengthChanged, IsNonAttackResult);
                // The queue's completion action is forwarded, so the task decides when the queue
                // may move on.
                callback(this, onFinished);
            }
        }
    }
}
