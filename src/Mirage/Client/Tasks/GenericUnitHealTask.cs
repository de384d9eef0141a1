/*
 * Animates healing on this object's squad when its reported strength rises. One strength-change
 * listener on the game result queue uses IsHealResult both as a filter and to track the last known
 * strength. OnUnitHeal passes the computed rise to the squad together with the queue's completion
 * action.
 */
using System;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Pelsara.Mirage.Client.Tasks
{
    /// <summary>
    /// Task for healing any type of unit.
    /// </summary>
    public class GenericUnitHealTask : TileObjectResultTask
    {
        private ServiceReference<IGameService> gameService;

        private int previousStrenght;
        private int change;

        private Squad squad;

        public GenericUnitHealTask() { }

        protected override void OnCreate()
        {
            base.OnCreate();

            squad = GetComponent<Squad>();
        }

        protected override void OnInitialize()
        {
            var resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.AddResultListener<TileObjectStrengthChanged>(OnUnitHeal, IsHealResult);

            // Baseline for comparing later strength values.
            previousStrenght = tileObject.Strength;
            change = 0;
        }

        public override void OnReset()
        {
            var resultQueue = gameService.Reference.GameResultQueue;
            resultQueue.RemoveResultListener<TileObjectStrengthChanged>(OnUnitHeal, IsHealResult);
        }

        private bool IsHealResult(TileObjectStrengthChanged gameResult)
        {
            // Results for other objects leave the tracked strength unchanged.
            if (!IsResultForMe(gameResult)) return false;

            var isHealResult = gameResult.Strength > previousStrenght;
            // The state updates on every call for this object, drops included. Example: previous 5
            // and result 8 gives change 3 and accepts; a later 6 gives change -2 and rejects,
            // leaving 6 as the new baseline.
            change = gameResult.Strength - previousStrenght;

            previousStrenght = gameResult.Strength;

            return isHealResult;
        }

        private void OnUnitHeal(TileObjectStrengthChanged gameResult, Action onFinished)
        {
            // change holds the value computed by the filter call that accepted this result.
            squad.DoHeal(change, onFinished);
        }
    }
}
