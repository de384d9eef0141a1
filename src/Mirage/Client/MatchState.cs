/*
 * Holds the fixed facts of one two-player match: its ID, board, players, starting player and
 * active player. The constructor picks the local player by comparing IDs with the user data in
 * UserDataService and sets board directions by list position, so players needs at least two
 * entries and user data must already be loaded.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Client
{
    public class MatchState
    {
        private string matchId;
        private BoardLayout boardLayout;
        private GameBoard gameBoard;
        private List<Player> players;
        private Player localPlayer;
        private Player remotePlayer;
        private Player startingPlayer;
        private Player activePlayer;

        private ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();

        public MatchState(string matchId, BoardLayout boardLayout, GameBoard gameBoard, List<Player> players, Player startingPlayer, Player activePlayer)
        {
            this.matchId = matchId;
            this.boardLayout = boardLayout;
            this.gameBoard = gameBoard;
            this.players = players;
            this.startingPlayer = startingPlayer;
            this.activePlayer = activePlayer;

            var localUserId = userDataService.Reference.UserData.UserID;
            // If the local user ID matches neither player, the local player falls back to
            // players[1] and the remote player to players[0].
            localPlayer = localUserId == players[0].Id ? players[0] : players[1];
            remotePlayer = localUserId == players[0].Id ? players[1] : players[0];

            // List position decides orientation: index 0 is the bottom player moving forward and
            // index 1 is the top player moving back.
            BottomPlayer.Direction = IntVector2.Forward;
            TopPlayer.Direction = IntVector2.Back;
        }

        public string MatchID { get { return matchId; } }
        public BoardLayout BoardLayout { get { return boardLayout; } }
        public GameBoard GameBoard { get { return gameBoard; } }
        public Player BottomPlayer { get { return players[0]; } }
        public Player TopPlayer { get { return players[1]; } }
        public Player LocalPlayer { get { return localPlayer; } }
        public Player RemotePlayer { get { return remotePlayer; } }
        public Player StartingPlayer { get { return startingPlayer; } }
        public Player ActivePlayer { get { return activePlayer; } }
    }
}
