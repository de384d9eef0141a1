/*
 * Parses a match-start message into a MatchStartData holding the match state, the options and the
 * game results. The match state comes from the older state field when it is present, and otherwise
 * from matchState, each through its own MessageDataUtility parser. Results and options are parsed
 * separately, and the parse always reports success.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client;
using System.Collections.Generic;
using Pelsara.Mirage.Multiplayer.Socket.Messages;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Holds the three parsed parts of a match start. They are set once by the constructor and are
    /// read-only from outside.
    /// </summary>
    public class MatchStartData
    {
        public MatchStartData(MatchState matchState, Options options, List<GameResult> gameResults)
        {
            MatchState = matchState;
            Options = options;
            this.gameResults = gameResults;
        }

        public MatchState MatchState { get; private set; }

        public List<GameResult> gameResults { get; private set; }

        public Options Options { get; private set; }
    }

    public class MatchStartListener : ServerMessageListener<MessageReceiveMatchStart, MatchStartData>
    {
        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();

        protected override Socket.Messages.SocketReceiveMessageType socketMessageType
        {
            get
            {
                return Socket.Messages.SocketReceiveMessageType.MATCH_START;
            }
        }

        protected override bool ParseMessage(MessageReceiveMatchStart message, out MatchStartData matchStartData)
        {
            MatchState matchState;
            // A non-null state takes precedence, so matchState is only read when state is absent.
            if (message.state != null)
            {
                matchState = MessageDataUtility.ParseOldMatchStateData(message.state);
            }
            else
            {
                matchState = MessageDataUtility.ParseMatchStateData(message.matchState);
            }

            var gameResults = MessageDataUtility.ParseGameResultData(message.gameResults);
            var options = MessageDataUtility.ParseOptionsData(message.options);

            matchStartData = new MatchStartData(matchState, options, gameResults);

            return true;
        }
    }
}
