/*
 * Plain containers for gifts. GiftedRewardData pairs a context string with the UserDataUpdate it
 * grants, and PlayerGameInfoData holds the list of those gifts.
 */
using System.Collections.Generic;

namespace Pelsara.Mirage.Multiplayer
{
	public class GiftedRewardData
	{
        private string context;
        private UserDataUpdate rewards;

        public string Context
        {
            get
            {
                return this.context;
            }
        }

        public UserDataUpdate Rewards
        {
            get
            {
                return this.rewards;
            }
        }

        public GiftedRewardData(string context, UserDataUpdate rewards)
        {
            this.context = context;
            this.rewards = rewards;
        }
    }

    public class PlayerGameInfoData
    {
        private List<GiftedRewardData> gifts;

        public IEnumerable<GiftedRewardData> Gifts
        {
            get
            {
                // AsReadOnly wraps the stored list rather than copying it. Callers cannot add or
                // remove gifts through Gifts, but they see later changes to the list given to the
                // constructor.
                return this.gifts.AsReadOnly();
            }
        }

        public PlayerGameInfoData(List<GiftedRewardData> gifts)
        {
            this.gifts = gifts;
        }
    }
}
