/*
 * Plain holder for a parsed match result: the match options, the game results in order, whether
 * the match finished and why, and the request id echoed by the server. The constructor sets every
 * property, and none can change afterwards.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Client;

namespace Pelsara.Mirage.Multiplayer
{
    public class MatchResultData
    {
        public MatchResultData(Options options, List<GameResult> gameResults, bool matchFinished, ReasonType reasonType, string requestId)
        {
            Options = options;
            GameResults = gameResults;
            DidMatchFinish = matchFinished;
            RequestId = requestId;
            FinishReason = reasonType;
        }

        public Options Options { get; private set; }
        public List<GameResult> GameResults { get; private set; }
        public bool DidMatchFinish { get; private set; }
        public ReasonType FinishReason { get; private set; }
        public string RequestId { get; private set; }
    }
}
