/*
 * Client-side model of one player, keeping its hand and mana in step with game results. The
 * constructor registers handlers on the game service's result queue, so that service must already
 * exist when a Player is created. Each handler is paired with IsOwnedByMe or IsPlayerMe, which
 * limits it to results about this instance. After that, only those results change the hand and
 * mana. GetPlayerType classifies the player by comparing it with the service's local and remote
 * players.
 */
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Players;
using UnityEngine;

namespace Pelsara.Mirage.Client
{
    public class Player : ClientModel<Player>
    {
        private string name = string.Empty;
        private int currentMana     = 0;
        private int maxMana         = 0;
        private List<Card>  hand    = new List<Card>();
		private Color       color;
        private IntVector2  direction = default;

        protected ServiceReference<IGameService> gameService    = new ServiceReference<IGameService>();

		public Player(string id, string name, int currentMana, int maxMana, int rank, int trophies, Color color) : base(id)
        {
            this.name           = name;
            this.currentMana    = currentMana;
            this.maxMana        = maxMana;
            this.Rank           = rank;
            this.Trophies       = trophies;
            this.color          = color;

            // The queue is read once here. This class registers handlers and never removes them.
            GameResultQueue queue   = gameService.Reference.GameResultQueue;
            // The second argument pairs each handler with a predicate, so cards drawn by the other
            // player don't enter this hand.
            queue.AddResultListener<CardDrawn>(OnCardDrawn, IsOwnedByMe);
            queue.AddResultListener<CardDiscarded>(OnCardDiscarded, IsOwnedByMe);
            queue.AddResultListener<CardPlayed>(OnCardPlayed, IsOwnedByMe);
            queue.AddResultListener<CardRecycled>(OnCardRecycled, IsOwnedByMe);
            queue.AddResultListener<ManaChanged>(OnManaChanged, IsPlayerMe);
            queue.AddResultListener<MaxManaChanged>(OnMaxManaChanged, IsPlayerMe);
        }

        public string Name { get { return name;   } }
		public int Rank { get; private set; }
        public int Trophies { get; private set; }
        public Dictionary<string, int> Deck { get; set; }

		public Color Color { get{ return color; } }
        public int CurrentMana { get { return currentMana; } }
        public int MaxMana { get { return maxMana; } }
        public List<Card> Hand { get { return hand;     } }
        public IntVector2 Direction { get { return direction; } set { direction = value; } }

        private void OnCardDrawn(CardDrawn gameResult)
        {
            hand.Add(gameResult.Card);
        }

        private void OnCardDiscarded(CardDiscarded gameResult)
        {
            // List.Remove drops only the first matching entry and does nothing if the card is
            // absent.
            hand.Remove(gameResult.Card);
        }

        private void OnCardPlayed(CardPlayed gameResult)
        {
            // Only a card that is in the hand is removed, and only its first occurrence.
            if (hand.Contains(gameResult.Card)) {
                hand.Remove(gameResult.Card);       
            }
        }

        private void OnCardRecycled(CardRecycled gameResult)
        {
            hand.Remove(gameResult.Card);
        }

        private void OnManaChanged(ManaChanged gameResult)
        {
            // The mana is set to the result's new value rather than adjusted by a delta, so the
            // result's value is taken as it stands.
            currentMana = gameResult.NewValue;
        }

        private void OnMaxManaChanged(MaxManaChanged gameResult)
        {
            maxMana     = gameResult.NewValue;
        }

        private bool IsOwnedByMe(ICardResult gameResult)
        {
            // Compares the result's owner with this instance using ==.
            return gameResult.Owner == this;
        }

        private bool IsPlayerMe(IPlayerResult gameResult)
        {
            return gameResult.Player == this;
        }

        public PlayerType GetPlayerType()
        {
            Player localPlayer  = gameService.Reference.LocalPlayer;
            Player remotePlayer = gameService.Reference.RemotePlayer;

            // A player that matches neither the local nor the remote player gets PlayerType.None.
            if (this == localPlayer)
            {
                return PlayerType.LocalPlayer;
            }
            else if (this == remotePlayer)
            {
                return PlayerType.RemotePlayer;
            }

            return PlayerType.None;
        }
    }
}
