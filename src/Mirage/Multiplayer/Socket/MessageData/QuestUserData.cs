/*
 * One quest slot of a user, read from a five-string array by CreateFromArray.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.Quest;

    public class QuestUserData
    {
        public int type;
        public string questId;
        public bool rewardsGranted;
        public int progress;
        public bool canCancel;

        /// <summary>
        /// Fewer than five entries throws IndexOutOfRangeException; text that int.Parse or
        /// bool.Parse rejects, such as "yes" for a boolean, throws FormatException.
        /// </summary>
        public static QuestUserData CreateFromArray(string[] array)
        {
            QuestUserData data = new QuestUserData();

            data.type = int.Parse(array[0]);
            data.questId = array[1];
            data.rewardsGranted = bool.Parse(array[2]);
            data.progress = int.Parse(array[3]);
            data.canCancel = bool.Parse(array[4]);

            return data;
        }
    }
}
