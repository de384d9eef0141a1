using System.Collections.Generic;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    /// <summary>
    /// Rebuilds the start data for a resumed match, with results that replay the resume and the
    /// current turn.
    /// </summary>
    public class MatchResumeListener : ServerMessageListener<MessageReceiveMatchResume, MatchStartData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.MATCH_RESUME; }
        }

        protected override bool ParseMessage(MessageReceiveMatchResume message,
            out MatchStartData matchStartData)
        {
            matchStartData = null;

            MatchState matchState = MessageDataUtility.ParseMatchStateData(message.matchState);
            Options options = MessageDataUtility.ParseOptionsData(message.options);

            // Order matters: GameResumed comes before TurnStarted, so the resume is handled before
            // the turn begins.
            var results = new List<GameResult>();
            results.Add(new GameResumed());
            // Find returns null if no player is active, and .uid then throws. The message must
            // mark exactly one active player.
            results.Add(new TurnStarted(
                message.matchState.players.Find(pd => pd.isActive).uid
                )
            );

            matchStartData = new MatchStartData(matchState, options, results);
            return true;
        }
    }
}
