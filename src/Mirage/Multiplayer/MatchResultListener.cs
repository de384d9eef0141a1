/*
 * Handles MATCH_RESULT messages. MessageDataUtility parses the game results and the options, and
 * they are wrapped with the finish state and the echo id in a MatchResultData. ParseMessage always
 * returns true.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Multiplayer.Socket.Messages;

namespace Pelsara.Mirage.Multiplayer
{
    public class MatchResultListener : ServerMessageListener<MessageReceiveMatchResult,MatchResultData>
    {
        protected override SocketReceiveMessageType socketMessageType
        {
            get { return SocketReceiveMessageType.MATCH_RESULT; }
        }

        protected override bool ParseMessage(MessageReceiveMatchResult message,
            out MatchResultData matchResultData)
        {
            List<GameResult> gameResults = MessageDataUtility.ParseGameResultData(message.gameResults);
            Options options = MessageDataUtility.ParseOptionsData(message.options);

            // A missing matchResults block means the match has not finished; FinishReason then
            // falls back to ReasonType.Default, and echo becomes RequestId.
            var matchFinished = message.matchResults != null;
            var reasonType = matchFinished ? message.matchResults.reason : ReasonType.Default;

            matchResultData = new MatchResultData(options, gameResults, matchFinished, reasonType, message.echo);
            return true;
        }
    }
    
}
