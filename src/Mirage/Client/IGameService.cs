/*
 * Declares the match service the game reads through the service locator, where GameBootstrap
 * registers a RemoteGameService: the match's state and players as properties, events for its
 * lifecycle, and moves that return promises.
 */
using System;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Multiplayer;
using Promises;

namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// The match being played: its board, players and result queue, and the player's moves.
    /// </summary>
    public interface IGameService
    {
        GameResultQueue GameResultQueue { get; }
        GameBoard GameBoard { get; }
        Options Options { get; }
        MatchState MatchState { get; }
        string CurrentMatchId { get; }
        Player LocalPlayer { get; }
        Player RemotePlayer { get; }
        Player BottomPlayer { get; }
        Player ActivePlayer { get; }
        bool IsSinglePlayer { get; }

        event Action OnGameInitializedEvent;
        event Action OnGameLoadedEvent;
        event Action OnGameTerminatedEvent;
        event Action OnLocalPlayerEndTurnEvent;

        /// <summary>
        /// PlayerType.Local and PlayerType.Player have the same value as LocalPlayer, so all three
        /// pass the same value here.
        /// </summary>
        Player GetPlayer(PlayerType playerType);
        void StartSingleplayer();
        void StartGame(MatchStartData matchStartData);
        /// <summary>
        /// The tile defaults to null, so a card can be played without naming one.
        /// </summary>
        IPromise PlayCard(Card card, Tile tile = null);
        IPromise RecycleCard(Card card);
        IPromise EndTurn();
        IPromise ForfeitGame();
    }
}
