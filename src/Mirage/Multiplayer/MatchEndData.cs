/*
 * Read-only holders for the end of a match. PlayerData describes one participant, QuestUpdate one
 * quest's progress, and MatchEndData groups the user data changes, the win flag, the end reason
 * and the per-player list. Constructors keep the given dictionaries and lists by reference rather
 * than copying them, so later edits to those collections show through the getters.
 */
using System.Collections.Generic;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Quest;

namespace Pelsara.Mirage.Multiplayer
{
    public class PlayerData
    {
        private string playerId;
        private Dictionary<string, int> deck;
        private Kingdom kingdom;
        private int rank;
        private int trophies;

        /// <summary>
        /// kingdom arrives as an int and is cast to Kingdom without a range check, so an unknown
        /// number is stored as it is.
        /// </summary>
        public PlayerData(string playerId, Dictionary<string, int> deck, int kingdom, int rank, int trophies)
        {
            this.playerId = playerId;
            this.deck = deck;
            this.kingdom = (Kingdom) kingdom;
            this.rank = rank;
            this.trophies = trophies;
        }

        public string PlayerId
        {
            get { return playerId; }
        }

        public Dictionary<string, int> Deck
        {
            get { return deck; }
        }

        public Kingdom Kingdom
        {
            get { return kingdom; }
        }

        public int Rank
        {
            get { return rank; }
        }

        public int Trophies
        {
            get { return trophies; }
        }
    }

    public class QuestUpdate
    {
        private QuestData questData;
        private int currentProgress;
        private int progressGained;
        private int newProgress;

        /// <summary>
        /// newProgress is computed only here, as current plus gained. For example, 3 and 2 give 5.
        /// It is never recomputed and has no upper cap.
        /// </summary>
        public QuestUpdate(QuestData questData, int currentProgress, int progressGained)
        {
            this.questData = questData;
            this.currentProgress = currentProgress;
            this.progressGained = progressGained;

            newProgress = currentProgress + progressGained;
        }

        public QuestData QuestData
        {
            get { return questData; }
        }

        public int CurrentProgress
        {
            get { return currentProgress; }
        }

        public int ProgressGained
        {
            get { return progressGained; }
        }

        public int NewProgress
        {
            get { return newProgress; }
        }
    }

    public class MatchEndData
    {
        private UserDataUpdate userDataUpdate;
        private bool didWin;
        private string reason;
        private List<PlayerData> playerData;
        private List<QuestUpdate> questUpdates;

        public MatchEndData(UserDataUpdate userDataUpdate, bool didWin, string reason, List<PlayerData> playerData)
        {
            this.userDataUpdate = userDataUpdate;
            this.didWin = didWin;
            this.reason = reason;
            this.playerData = playerData;
        }

        public UserDataUpdate UserDataUpdate
        {
            get { return userDataUpdate; }
        }

        public bool DidWin
        {
            get { return didWin; }
        }

        public string Reason
        {
            get { return reason; }
        }

        /// <summary>
        /// This returns the stored list itself, so callers that change it change this object.
        /// </summary>
        public List<PlayerData> PlayerData
        {
            get { return playerData; }
        }

        public IEnumerable<QuestUpdate> QuestUpdates
        {
            get { return questUpdates.AsReadOnly(); }
        }
    }
}
