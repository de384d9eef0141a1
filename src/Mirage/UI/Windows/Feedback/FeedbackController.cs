using Pelsara.Framework.External;
using System;
using System.Collections.Generic;

namespace Pelsara.Mirage.UI.Windows.Feedback
{
    /// <summary>
    /// A FeedbackController keeps track of the amount of sessions the game was played, and informs someone if a user has played enough sessions to be able to receive a feedback request.
    /// To decide if a user has played enough sessions: a data file is loaded containing all the sessions the game was started. The amount of sessions, and the required time for those sessions can be given dynamically.
    /// </summary>
    public class FeedbackController
    {
        /// <summary>
        /// All feedback state is stored as one JSON string under this PlayerPrefs key.
        /// </summary>
        private const string PLAYERPREF_DATA_KEY = "FEEDBACK_DATA_JSON";
        private FeedbackData data;
        /// <summary>
        /// return a true or false value declaring if a user should be asked to review. Is always false if the user has already been asked.
        /// </summary>
        public bool ShouldAskFeedback(int numberOfActiveDaysNeeded, int checkPeriodDays)
        {
            // Reloaded on every call, so any earlier in-memory state is replaced by the stored
            // copy.
            LoadData();
            if (data.feedbackHasBeenAsked)
            {
                return false;
            }
            // check if it was already decided to ask. This way it doesn't need to be calculated again:
            if (data.askForFeedback)
            {
                return true;
            }
            // decide if this is a new day:
            bool isNewDay = false;
            // Despite its name, isNewDay is true when today is already recorded, so today is added
            // only once.
            for (int i = 0; i < data.startupDates.Count; i++)
            {
                DateTime date = data.startupDates[i];
                if (date.Date == DateTime.Now.Date)
                {
                    isNewDay = true;
                }
            }

            if (!isNewDay)
            {
                data.startupDates.Add(DateTime.Now);
            }
            // remove all dates that are too old, so it doesn't get troublesome to read the data.
            for (int i = data.startupDates.Count - 1; i >= 0; i--)
            {
                DateTime date = data.startupDates[i];
                // TimeSpan.Days is truncated: with a 7-day period an entry is dropped only once it
                // is 8 or more whole days old.
                TimeSpan t = DateTime.Now - date;
                if (t.Days > checkPeriodDays)
                {
                    data.startupDates.RemoveAt(i);
                }
            }

            // The install must be at least checkPeriodDays old and, in that window, have enough
            // distinct days. For example, 3 needed in 7 days means 3 separate days within the last
            // week, counted from a first start at least 7 days back.
            data.askForFeedback = (DateTime.Now - data.firstStartupDate).Days >= checkPeriodDays && data.startupDates.Count >= numberOfActiveDaysNeeded;

            // Saved even when the answer is false so today's date persists.
            SaveData();

            return data.askForFeedback;
        }

        private void LoadData()
        {
            data = FeedbackData.FromJson(UnityEngine.PlayerPrefs.GetString(PLAYERPREF_DATA_KEY, string.Empty));
        }

        private void SaveData()
        {
            UnityEngine.PlayerPrefs.SetString(PLAYERPREF_DATA_KEY, data.ToJson());
        }

        /// <summary>
        /// Called when the player has asked for review. No more request for feedback will be created.
        /// </summary>
        public void AskedForReview()
        {
            data.feedbackHasBeenAsked = true;
            SaveData();
        }
    }

    /// <summary>
    /// simple container for all the feedback.
    /// </summary>

    public class FeedbackData
    {
        public DateTime firstStartupDate;
        public List<DateTime> startupDates = new List<DateTime>();

        /// <summary>
        /// if this boolean is set to true, we don't need to calculate the amount of sessions and the required dates again.
        /// </summary>
        public bool askForFeedback;

        /// <summary>
        /// if this boolean is set to true, the player has been asked for a review, and shouldn't be asked again
        /// </summary>
        public bool feedbackHasBeenAsked;


        public FeedbackData()
        {
            // A fresh record treats now as the first startup, so the period check starts over when
            // the stored data is missing or unreadable.
            firstStartupDate = DateTime.Now;
        }

        /// <summary>
        /// Returns the FeedbackData format from the given JSON data.
        /// </summary>
        /// <param name="json">JSON data to convert to FeedBackData</param>
        /// <returns>Converted JSON data to feedback data</returns>
        public static FeedbackData FromJson(string json)
        {
            FeedbackData data = new FeedbackData();
            if (string.IsNullOrEmpty(json))
            {
                return data;
            }
            if (!JsonWrapper.FromJson<FeedbackData>(json, ref data))
            {
                // Unreadable JSON falls back to a fresh record instead of partially filled data.
                data = new FeedbackData();
            }
            return data;
        }

        /// <summary>
        /// Returns the FeedbackData in JSON format.
        /// </summary>
        /// <returns>JSON String</returns>
        public string ToJson()
        {
            return JsonWrapper.ToJson<FeedbackData>(this);
        }
    }

}
