/*
 * Answers what the client may do with its cards this turn: which cards can be played, on which
 * tiles, and which cards can be recycled. Play options arrive ready-made, while recycle options
 * arrive as ids and are resolved to cards through ClientModel<Card>.FromId. Lookups go by card and
 * tile objects. They return PlayOption or RecycleOption objects that hold indices into this
 * instance's lists, so an index only has meaning against the Options instance that produced it.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Configs.Cards;

namespace Pelsara.Mirage.Client
{
    public class Options
    {
        /// <summary>
        /// Stored as passed in, not copied. A list position here becomes PlayOption.CardIndex.
        /// </summary>
        private List<PlayOptions> playOptions;
        private List<Pelsara.Mirage.Client.Cards.Card> recycleOptions;

        public Options(List<PlayOptions> playOptions, List<string> recycleOptionIds)
        {
            this.playOptions        = playOptions;
            this.recycleOptions     = new List<Pelsara.Mirage.Client.Cards.Card>();

            // Keeps the order of the ids, so a card's position in recycleOptions matches its id's
            // position, and RecycleOption.CardIndex refers to it.
            for (int i = 0; i < recycleOptionIds.Count; ++i)
            {
                this.recycleOptions.Add(ClientModel<Pelsara.Mirage.Client.Cards.Card>.FromId(recycleOptionIds[i]));
            }
        }

        public bool HasOptions { get { return playOptions.Count > 0;                 } }
        public bool HasRecycleOptions { get { return recycleOptions.Count > 0;              } }

        private int GetCardIndex(Pelsara.Mirage.Client.Cards.Card card)
        { 
            // Compares cards with ==. If a card appears more than once, the first match wins; a
            // missing card gives -1.
            return playOptions.FindIndex(o => o.Card == card);  
        }

        private int GetTargetIndex(Pelsara.Mirage.Client.Cards.Card card, Tile target)
        {
            int cardIndex = GetCardIndex(card);

            if (cardIndex < 0)
                return -1;
            
            // Gives -1 when the card isn't playable at all or when the tile isn't among that
            // card's targets.
            return playOptions[cardIndex].Targets.FindIndex(t => target == t);
        }

        public PlayOptions GetPlayOptions(Pelsara.Mirage.Client.Cards.Card card)
        {
            if (CanPlayCard(card)) {
                // CanPlayCard has just confirmed the index is at least 0, so this indexing stays
                // in range.
                return playOptions[GetCardIndex(card)];
			}

            return null;
        }

        public bool CanPlayCard(Pelsara.Mirage.Client.Cards.Card card)
        {
            return GetCardIndex(card) >= 0;
        }

        /// <summary>
        /// True only when the card is found and the tile is listed among its targets.
        /// </summary>
        public bool CanPlayCardAt(Pelsara.Mirage.Client.Cards.Card card, Tile target)
        {
            if (GetCardIndex(card) < 0) {
                return false;
            }
            if (GetTargetIndex(card, target) < 0) {
                return false;
            }
            return true;
        }

        public PlayOption GetPlayOption(Pelsara.Mirage.Client.Cards.Card card, Tile target)
        {
            int cardIndex   = GetCardIndex(card);
            int targetIndex = GetTargetIndex(card, target);

            // A card that needs no target still gets an option when the tile isn't listed. For
            // example, an untargeted card at index 2 with an unlisted tile yields PlayOption(2,
            // -1).
            if ((cardIndex < 0) || (card.NeedsTarget() && targetIndex < 0))
                return null;

            return new PlayOption(cardIndex, targetIndex);
        }

        public bool CanRecycleCard(Pelsara.Mirage.Client.Cards.Card card)
        {
            return GetRecycleOption(card) != null;
        }

        public RecycleOption GetRecycleOption(Pelsara.Mirage.Client.Cards.Card card)
        {
            // IndexOf uses Card's default equality and finds the first match only.
            int recycleIndex = recycleOptions.IndexOf(card);

            if (recycleIndex < 0)
                return null;

            return new RecycleOption(recycleIndex);
        }

        public override string ToString()
        {
            string playableCards = string.Empty;
            for (int i = 0; i < playOptions.Count; ++i) 
            { 
                // Builds a comma-separated list of names; cards named A and B give "A,B".
                playableCards += ((playableCards.Length > 0) ? "," : string.Empty) + playOptions[i].Card.CardName;
            }

            string recyclebleCards = string.Empty;
            for (int i = 0; i < recycleOptions.Count; ++i)
            {
                recyclebleCards += ((recyclebleCards.Length > 0) ? "," : string.Empty) + recycleOptions[i].CardName;
            }

            return string.Format("PlayOptions:[{0}], RecycleOptions:[{1}]", playableCards, recyclebleCards);
        }
    }
}
