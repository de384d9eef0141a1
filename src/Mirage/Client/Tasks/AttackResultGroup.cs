/*
 * Gathers the results of one attack into a single group before handing it to the callback. The
 * constructor listens for a TileObjectAttacked that matches this tile object and defender type.
 * That stage then listens for the next two TileObjectDamaged results, storing the first as the
 * attacker's and the second as the defender's. That stage in turn listens for two
 * TileObjectStrengthChanged results: the first is finished at once, and the second passes the
 * filled group and its onFinished to the callback.
 */
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Board;
using System;
namespace Pelsara.Mirage.Client.Tasks
{
    public class AttackResultGroup : ResultGroup<AttackResultGroup>
    {
        public TileObjectAttacked attackResult;

        public TileObjectDamaged attackerDamageResult;
        public TileObjectDamaged defenderDamageResult;

        private TileObject tileObject;
        private TileObjectType defenderType;

        public AttackResultGroup(Action<AttackResultGroup, Action> callback, TileObject tileObject, TileObjectType defenderType) : base(callback)
        {
            this.tileObject = tileObject;
            this.defenderType = defenderType;

            resultQueue.AddResultListener<TileObjectAttacked>(OnAttack, IsUnitAttack);
        }

        public override void RemoveListeners()
        {
            resultQueue.RemoveResultListener<TileObjectAttacked>(OnAttack, IsUnitAttack);
        }

        private bool IsUnitAttack(TileObjectAttacked gameResult)
        {
            return gameResult.TileObject == tileObject && 
                gameResult.Defender.Type == defenderType;
        }

        private void OnAttack(TileObjectAttacked gameResult)
        {
            attackResult = gameResult;
            resultQueue.AddResultListener<TileObjectDamaged>(OnDamage);
        }
        private void OnDamage(TileObjectDamaged gameResult)
        {
            if (!firstEventReceived)
            {
                firstEventReceived = true;
                attackerDamageResult = gameResult;
            }
            else
            {
                firstEventReceived = false;

                defenderDamageResult = gameResult;
                resultQueue.RemoveResultListener<TileObjectDamaged>(OnDamage);
                resultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged);
            }
        }

        /// <summary>
        /// Shared by the damage and strength stages to tell the first result of each pair from the
        /// second. Each stage resets it to false after its second result, so the next stage starts
        /// from false.
        /// </summary>
        private bool firstEventReceived;
        private void OnStrengthChanged(TileObjectStrengthChanged gameResult, Action onFinished)
        {
            if (!firstEventReceived)
            {
                firstEventReceived = true;
                onFinished();
            }
            else
            {
                firstEventReceived = false;
                callback(this, onFinished);
                resultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnStrengthChanged);
            }
        }
    }
}
