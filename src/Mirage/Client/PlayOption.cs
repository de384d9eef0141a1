namespace Pelsara.Mirage.Client
{
    /// <summary>
    /// Describes the options of how to play a specific card.
    /// </summary>
    public class PlayOption
    {
        private int cardIndex   = -1;
        private int targetIndex = -1;

        public PlayOption(int cardIndex, int targetIndex)
        {
            // Both indices default to -1 in the field initialisers; the constructor always
            // overwrites them.
            this.cardIndex      = cardIndex;
            this.targetIndex    = targetIndex;
        }

        /// <summary>
        /// The index inside your deck for which card is being played
        /// </summary>
        public int CardIndex { get { return cardIndex;  } }

        /// <summary>
        /// The index inside the list of playable tiles for which tile it is targeting
        /// </summary>
        public int TargetIndex { get { return targetIndex;  } }   
    }

    /// <summary>
    /// Describes the option of recycling a specific card.
    /// </summary>
    public class RecycleOption
    {
        private int cardIndex = -1;

        /// <summary>
        /// The index refers to the recyclable card list, not the hand, so it is only valid against
        /// the same options instance.
        /// </summary>
        public RecycleOption(int cardIndex)
        {
            this.cardIndex = cardIndex;
        }

        /// <summary>
        /// The index inside the list of recyclable cards for which card is being recycled
        /// </summary>
        public int CardIndex { get { return cardIndex;  } }
    }
}
