/*
 * A base on the board with a strength and a controlling player, created without a template or
 * tile. It listens on the game result queue for strength changes to itself and stores each new
 * value clamped at zero.
 */
using Pelsara.Mirage.Client.Results;
using UnityEngine;

namespace Pelsara.Mirage.Client.Board
{
	public class Base : TileObject<Base>
    {
        /// <summary>
        /// Passes null for both the template id and the tile, because a base has neither.
        /// </summary>
        public Base(string id, int strength, Player controller) : base(id, null, null)
        {
            this.strength = strength;
            this.controller = controller;

            var gameResultQueue = gameService.Reference.GameResultQueue;
            // IsBaseMe filters results, so only strength changes aimed at this instance update it.
            gameResultQueue.AddResultListener<TileObjectStrengthChanged>(OnStrengthChanged, IsBaseMe);
        }

        public override TileObjectType Type
        {
            get
            {
                return TileObjectType.Base;
            }
        }

        private void OnStrengthChanged(TileObjectStrengthChanged gameResult)
        {
            // A reported strength of -3 is stored as 0.
            strength = Mathf.Max(0, gameResult.Strength);
        }

        private bool IsBaseMe(ITileObjectResult gameResult)
        {
            return gameResult.TileObject == this;
        }
    }
}
