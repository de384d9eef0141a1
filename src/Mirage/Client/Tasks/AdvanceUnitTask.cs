/*
 * Animates a unit's move when a TileObjectAdvanced result for it arrives from the game result
 * queue. OnInitialize registers OnTileObjectAdvanced with the IsResultForMe filter, and OnReset
 * removes that same pair, so the two calls must stay matched. The handler converts the target
 * tile's grid coordinates to a world position and plays a move sound chosen by the unit's type. It
 * then hands the result's onFinished to the squad's move routine, which signals completion when
 * the move ends.
 */
using Pelsara.Framework.Attributes;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Units;
using Pelsara.Mirage.Graphics;
using System;
using UnityEngine;

namespace Pelsara.Mirage.Client.Tasks
{
    public class AdvanceUnitTask : TileObjectResultTask
    {
        ServiceReference<IGameService> gameService;
        ServiceReference<IGrid> grid;

        /// <summary>
        /// One audio group per UnitType, indexed by the enum's integer value; a short array or a
        /// null entry means that type moves silently.
        /// </summary>
        [SerializeField]
        [EnumAsIndex(typeof(UnitType))]
        private AudioGroup[] moveAudio;

        private Squad squad;
        private UnitVisuals unitVisuals;

        protected override void OnCreate()
        {
            base.OnCreate();

            squad = GetComponent<Squad>();
            unitVisuals = GetComponent<UnitVisuals>();
        }

        protected override void OnInitialize()
        {
            var resultQueue = gameService.Reference.GameResultQueue;

            resultQueue.AddResultListener<TileObjectAdvanced>(
                OnTileObjectAdvanced,
                IsResultForMe
            );
        }

        public override void OnReset()
        {
            var resultQueue = gameService.Reference.GameResultQueue;

            resultQueue.RemoveResultListener<TileObjectAdvanced>(
                OnTileObjectAdvanced,
                IsResultForMe
            );
        }

        private void OnTileObjectAdvanced(TileObjectAdvanced gameResult, Action onFinished)
        {
            MoveUnit(gameResult.Tile, onFinished);
        }

        private void MoveUnit(Tile target, Action onFinished)
        {
            var target2D = grid.Reference.CoordinatesToWorldPosition(target.Coordinates);

            // If the unit is already on the target, finish at once with no sound or movement.
            if (unitVisuals.WorldPosition == target2D)
            {
                onFinished();
                return;
            }

            AudioGroup moveAudioGroup = null;
            if (moveAudio.Length > (int)unitVisuals.UnitType)
            {
                moveAudioGroup = moveAudio[(int)unitVisuals.UnitType];
                if (moveAudioGroup != null)
                {
                    moveAudioGroup.PlayRandom();
                }
            }
            var moveRoutine = squad.MoveTo(target2D, onFinished);
            // The sound stops when the move routine ends, while completion reaches the queue
            // through the onFinished passed to MoveTo.
            moveRoutine.OnFinishedEvent += () => 
            {
                if (moveAudio.Length > (int)unitVisuals.UnitType && moveAudioGroup != null)
                {
                    moveAudioGroup.Stop();
                }
            };
        }
    }
}
