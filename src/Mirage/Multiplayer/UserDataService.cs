/*
 * Keeps the local user's profile, trophies, rank and level in step with the server. Initialize
 * fills the profile from startup data and builds the level table. Registration subscribes to
 * reward, purchase, fusion, gift and match-reward messages, most of which only refresh level and
 * experience. Initialize must run before these arrive, because level updates resolve level numbers
 * through the table it creates.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Multiplayer.Ranking;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Shop;
using UnityEngine;

namespace Pelsara.Mirage.Multiplayer
{
    public class UserDataService: IOnRegister
    {
        private UserData userData = new UserData();
        public UserData UserData { get { return userData; } }

        private LevelConfig levelConfig;
        public LevelConfig LevelConfig { get { return levelConfig; } }

        void IOnRegister.OnRegister()
        {
            // Most reward-style listeners share OnRewardsGained; the others get their own handlers
            // below.
            MultiplayerService multiplayerService = Service<MultiplayerService>.Instance;

            multiplayerService.GetListener<MatchRewardListener>().AddCallback(OnMatchReward);
            multiplayerService.GetListener<ReceiveShopItemListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveCardItemListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveStoreItemListener>().AddCallback(OnStoreItem);
            multiplayerService.GetListener<QuestRewardListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveAdRewardListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveKongLoginRewardListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceivePlayerGameInfoListener>().AddCallback(OnPlayerGameInfoReceived);
            multiplayerService.GetListener<CardUnlockedListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<CardFusedListener>().AddCallback(OnCardFused);
            multiplayerService.GetListener<ReceiveRewardListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveCardsListener>().AddCallback(OnRewardsGained);
        }

        public void Initialize(ServerStartupData startupData)
        {
            levelConfig = new LevelConfig(startupData.Levels);

            string userName;
            // Guests get a name from the last four characters of their uid, e.g. uid abcd1234
            // gives player-1234; signed-in users keep their account name.
            if (KongregateAPI.GetAPI().Services.IsGuest())
            {
                string uid = startupData.UserProfileData.Uid;
                userName = "player-" + uid.Substring(uid.Length - 4, 4);
            }
            else
            {
                userName = KongregateAPI.GetAPI().Services.GetUsername();
            }

            userData.UpdateUserName(userName);
            userData.UpdateUserID(startupData.UserProfileData.Uid);
            userData.UpdateTrophyCount(startupData.UserProfileData.Trophies);
            userData.UpdateBonusTrophies(startupData.UserProfileData.BonusStars);
            userData.UpdateRank(startupData.UserProfileData.Rank);
            userData.UpdateHighestRank(startupData.UserProfileData.HighestRank);
            // The server's level number is resolved through the level table and paired with the
            // experience value.
            userData.UpdateLevel(levelConfig.GetLevel(startupData.UserProfileData.Level), startupData.UserProfileData.Experience);
        }

        void OnPlayerGameInfoReceived(PlayerGameInfoData data)
        {
            // Each gift's rewards take the same path as a directly received reward.
            foreach (GiftedRewardData gift in data.Gifts)
            {
                OnRewardsGained(gift.Rewards);
            }
        }

        void OnStoreItem(ReceiveStoreItemData storeItemData)
        {
            UpdateLevelData(storeItemData.userDataUpdate.UserLevel);
        }

        void OnCardFused(CardDataUpdate cardDataUpdate, UserDataUpdate userDataUpdate)
        {
            UpdateLevelData(userDataUpdate.UserLevel);
        }

        void OnRewardsGained(UserDataUpdate userDataUpdate)
        {
            UpdateLevelData(userDataUpdate.UserLevel);
        }

        void OnMatchReward(MatchEndData matchEndData)
        {
            UpdateLevelData(matchEndData.UserDataUpdate.UserLevel);

            // Worked example: TrophyChange 3 lowers BonusTrophies by 2, while TrophyChange 1 or
            // less lowers it by 0; the trophy count and rank are then replaced by the server's new
            // total and the rank for that total.
            int pointChange = matchEndData.UserDataUpdate.TrophyChange;

            //used for rounding down stars if winning, otherwise used for figuring out bonus. Either way, 
            //we know that winning a match with a star equals trophy change of 0, therefore need to round up
            pointChange = Mathf.Max(0, pointChange - 1);
            userData.UpdateBonusTrophies(userData.BonusTrophies - pointChange);
            userData.UpdateTrophyCount(matchEndData.UserDataUpdate.NewTrophyCount);
            userData.UpdateRank(Service<IRankingService>.Instance.GetRankForTrophyCount(matchEndData.UserDataUpdate.NewTrophyCount));
        }

        private void UpdateLevelData(UserLevelData data)
        {
            // Updates without level data leave level and experience unchanged.
            if (data == null) return;
            userData.UpdateLevel(levelConfig.GetLevel(data.level), data.experience);
        }
    }
}
