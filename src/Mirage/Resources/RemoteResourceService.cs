/*
 * Holds the player's resources from startup data and keeps their amounts in step with server
 * messages. OnRegister subscribes to reward, purchase, card and gift messages. Each handler walks
 * the resource changes in the message's user data update and passes the new absolute amount to the
 * matching Resource, marked as earned or bought so that Resource.Update grows the right total.
 * Resources can be looked up by concrete type or by id. Changes for ids that Initialize did not
 * load are dropped, and lookups for them return null or 0.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Shop;
using UnityEngine;

namespace Pelsara.Mirage.Resources
{
    public class RemoteResourceService : IResourceService, IOnRegister
    {
        private bool initialized;
        /// <summary>
        /// One entry per concrete type; if startup data holds two resources of the same type, the
        /// later one wins.
        /// </summary>
        private Dictionary<Type, Resource> resources = new Dictionary<Type, Resource>();
        private Dictionary<string, Resource> resourceById = new Dictionary<string, Resource>();

        void IOnRegister.OnRegister()
        {
            MultiplayerService multiplayerService = Service<MultiplayerService>.Instance;

            // Match and quest rewards, ad rewards, card conversions, generic rewards and resource
            // grants count as earned. Shop, store and card purchases, unlocks and fusions count as
            // bought.
            multiplayerService.GetListener<MatchRewardListener>().AddCallback(OnMatchReward);
            multiplayerService.GetListener<QuestRewardListener>().AddCallback(OnRewardsEarned);

            multiplayerService.GetListener<ReceiveShopItemListener>().AddCallback(OnRewardsBought);
            multiplayerService.GetListener<ReceiveStoreItemListener>().AddCallback(OnRewardsBought);
            multiplayerService.GetListener<ReceiveCardItemListener>().AddCallback(OnRewardsBought);
            multiplayerService.GetListener<ReceiveAdRewardListener>().AddCallback(OnRewardsEarned);
            
            multiplayerService.GetListener<ReceivePlayerGameInfoListener>().AddCallback(OnPlayerGameInfoReceived);

            multiplayerService.GetListener<CardFusedListener>().AddCallback(OnCardFused);
            multiplayerService.GetListener<CardUnlockedListener>().AddCallback(OnRewardsBought);
            multiplayerService.GetListener<CardsConvertedListener>().AddCallback(OnRewardsEarned);

            multiplayerService.GetListener<ReceiveRewardListener>().AddCallback(OnRewardsEarned);

            multiplayerService.GetListener<ReceiveResourcesListener>().AddCallback(OnRewardsEarned);
        }

        public void Initialize(ServerStartupData startupData)
        {
            // Both maps are cleared first, so a second Initialize replaces the resources instead
            // of merging them.
            resources.Clear();
            resourceById.Clear();
            for (int i = 0; i < startupData.UserResources.Count; i++)
            {
                Resource resource = startupData.UserResources[i];
                resources[resource.GetType()] = resource;
                resourceById[resource.Id] = resource;
            }
        }

        private void OnPlayerGameInfoReceived(PlayerGameInfoData data)
        {
            // Every gift's rewards count as earned.
            foreach (GiftedRewardData gift in data.Gifts)
                OnRewardsEarned(gift.Rewards);
        }

        private void OnMatchReward(MatchEndData matchEndData)
        {
            KongAnalyticsService analyticsService = Service<KongAnalyticsService>.Instance;
            // Analytics is sent before the local amounts change.
            analyticsService.MatchRewardGained(matchEndData.UserDataUpdate);
            OnRewardsEarned(matchEndData.UserDataUpdate);
        }

        private void OnCardFused(CardDataUpdate cardDataUpdate, UserDataUpdate userDataUpdate)
        {
            // Only the user data part is used; the card update is ignored here.
            OnRewardsBought(userDataUpdate);
        }

        private void OnRewardsEarned(UserDataUpdate userDataUpdate)
        {
            userDataUpdate.ForEachResourceChange((resourceId, resourceDataUpdate) =>
            {
                // Current is the absolute amount after the change. Resource.Update works out the
                // increase or decrease itself.
                UpdateResource(resourceId, resourceDataUpdate.Current, ReceiveType.Earned);
            });
        }

        private void OnRewardsBought(ReceiveStoreItemData receiveStoreItemData)
        {
            OnRewardsBought(receiveStoreItemData.userDataUpdate);
        }

        private void OnRewardsBought(UserDataUpdate userDataUpdate)
        {
            userDataUpdate.ForEachResourceChange((resourceId, resourceDataUpdate) =>
            {
                UpdateResource(resourceId, resourceDataUpdate.Current, ReceiveType.Bought);
            });
        }

        public int GetAmount(string resourceId)
        {
            var resource = GetResource(resourceId);
            // Returns 0 for an unknown id, the same as an empty balance.
            if (resource == null)
                return 0;

            return resource.Amount;
        }

        public int GetAmount<TResource>() where TResource : Resource
        {
            var resource = GetResource<TResource>();
            if (resource == null)
                return 0;

            return resource.Amount;
        }

        public Resource GetResource(string resourceId)
        {
            if (string.IsNullOrEmpty(resourceId))
                return null;

            Resource resource;
            if (!resourceById.TryGetValue(resourceId, out resource))
                return null;

            return resource;
        }

        public TResource GetResource<TResource>() where TResource : Resource
        {
            Resource resource;
            // This is an exact type match, so asking for a base type does not find a resource
            // stored under a subclass.
            if (!resources.TryGetValue(typeof(TResource), out resource))
                return null;

            return (TResource)resource;
        }

        public void UpdateResource(string resourceId, int newAmount, ReceiveType receiveType)
        {
            var resource = GetResource(resourceId);
            // Unknown ids are ignored without logging.
            if (resource == null)
                return;

            resource.Update(newAmount, receiveType);
        }

        public void UpdateResource<TResource>(int newAmount, ReceiveType receiveType) where TResource : Resource
        {
            var resource = GetResource<TResource>();
            if (resource == null)
                return;
            
            resource.Update(newAmount, receiveType);
        }
    }
}
