/*
 * Read-only snapshot of a user's profile: identity, level, experience, base HP, trophies, bonus
 * stars, current and highest rank, and product offers. All values are set once by the constructor
 * and exposed through getter-only properties, so an instance does not change after it is built,
 * except through the shared offers object.
 */
namespace Pelsara.Mirage.Multiplayer.Socket.MessageData
{
    using Pelsara.Mirage.Configs;
    using Pelsara.Mirage.Configs.Cards;
    using Pelsara.Mirage.Configs.Decks;
    using Pelsara.Mirage.IAP;
    using UnityEngine;

    public class UserProfileData
    {
        private string name;
        private string uid;
        private int level;
        private int experience;
        private int baseHP;
        private int trophies;
        private int bonusStars;
        private int rank;
        private int highestRank;

        //offers
        private UserProductData offers;

        /// <summary>
        /// The level array must be exactly [level, experience, baseHP]: {5, 1200, 30} gives Level
        /// 5, Experience 1200 and BaseHP 30. Any other length logs an error and sets all three to
        /// 0; a null array throws at level.Length.
        /// </summary>
        public UserProfileData(string name, string uid, int[] level, int trophies, int bonusStars, int rank, int highestRank, UserProductData offers)
        {
           

            this.name = name;
            this.uid = uid;

            if (level.Length != 3)
            {
                Debug.LogError("User level data is not in correct format");
                level = new int[3];
            }
            this.level = level[0];
            this.experience = level[1];
            this.baseHP = level[2];

            this.trophies = trophies;
            this.bonusStars = bonusStars;
            this.rank = rank;
            this.highestRank = highestRank;

            // offers is kept as the same reference, not copied, so later changes to that object
            // show through Offers.
            this.offers = offers;
        }

        public string Name
        {
            get
            {
                return name;
            }
        }

        public string Uid
        {
            get
            {
                return uid;
            }
        }

        public int Level
        {
            get
            {
                return level;
            }
        }

        public int Experience
        {
            get
            {
                return experience;
            }
        }

        public int BaseHP
        {
            get
            {
                return baseHP;
            }
        }

        public int Trophies
        {
            get
            {
                return trophies;
            }
        }

        public int BonusStars
        {
            get
            {
                return bonusStars;
            }
        }

        public int Rank
        {
            get
            {
                return rank;
            }
        }

        public int HighestRank
        {
            get
            {
                return highestRank;
            }
        }

        public UserProductData Offers
        {
            get
            {
                return offers;
            }
        }
    }
}
