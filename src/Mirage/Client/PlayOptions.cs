using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// Describes the options of where you can play a specific card.
    /// </summary>
    public class PlayOptions
    {
        private Card card                           = null;
        private List<Tile> targets                  = null;

        private bool[,] optionGrid                  = null;

        private ServiceReference<IGameService> gameService  = new ServiceReference<IGameService>();

        /// <summary>
        /// Tiles are resolved by id once, here, and kept in the order the ids arrive; that order
        /// defines a play option's target index.
        /// </summary>
        public PlayOptions(string cardId, List<string> targetIds)
        {
            this.card       = ClientModel<Card>.FromId(cardId);
            this.targets    = new List<Tile>();

            for(int i = 0; i < targetIds.Count; ++i)
            {
                this.targets.Add(ClientModel<Tile>.FromId(targetIds[i]));
            }
        }

        /// <summary>
        /// The card you're able to play
        /// </summary>
        public Card Card { get { return card;   } }

        /// <summary>
        /// The valid targets to play the card at
        /// </summary>
        public List<Tile> Targets { get { return targets;   } }

        /// <summary>
        /// Shortcut for checking if a card can be played at a position
        /// </summary>
        public bool[,] OptionGrid
        {
            get
            {
                // Built lazily on first access and cached, so it reflects the board size at that
                // moment and never updates if targets change afterwards.
                if(optionGrid == null)
                {
                    optionGrid = new bool[gameService.Reference.GameBoard.Width, gameService.Reference.GameBoard.Height];

                    for(int i = 0; i < targets.Count; ++i)
                    {
                        IntVector2 coordinates  = targets[i].Coordinates;
                        // Coordinates must fall within the board width and height, or this
                        // indexing throws.
                        optionGrid[coordinates.x, coordinates.y] = true;
                    }
                }

                return optionGrid;
            }
        }
    }
}
