/*
 * Keeps the player's card collection in memory, keyed by card template id, along with a count of
 * distinct cards for each kingdom. Initialize replaces everything from startup data. After
 * registration, server listeners feed reward, unlock, conversion and fusion messages into it. Most
 * messages end in UpdateCard, which sets a card's experience and first creates a level-1 card if
 * the template is new, counting it toward its kingdom.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Client.Cards;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Shop;
using System.Collections.Generic;

namespace Pelsara.Mirage.Client
{
    public class RemoteCardCollectionManager : ICardCollectionManager, IOnRegister
    {
        private ServiceReference<ICardConfigManager> cardConfigManager;
        private ServiceReference<MultiplayerService> multiplayerService;
        private Dictionary<string, CollectionCard> collection = new Dictionary<string, CollectionCard>();
        private System.Collections.Generic.Dictionary<Kingdom, int> cardsInKingdomCount = new System.Collections.Generic.Dictionary<Kingdom, int>();

        /// <summary>
        /// The subscriptions are made once here. The callback type of each listener selects which
        /// OnRewardsGained overload receives its data.
        /// </summary>
        void IOnRegister.OnRegister()
        {
            MultiplayerService multiplayerService = this.multiplayerService.Reference;
            multiplayerService.GetListener<MatchRewardListener>().AddCallback(OnMatchReward);
            multiplayerService.GetListener<ReceiveShopItemListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveCardItemListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveStoreItemListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<QuestRewardListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveAdRewardListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveKongLoginRewardListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceivePlayerGameInfoListener>().AddCallback(OnPlayerGameInfoReceived);
            multiplayerService.GetListener<CardUnlockedListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<CardFusedListener>().AddCallback(OnCardFused);
            multiplayerService.GetListener<ReceiveRewardListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<ReceiveCardsListener>().AddCallback(OnRewardsGained);
            multiplayerService.GetListener<CardsConvertedListener>().AddCallback(OnRewardsGained);
        }

        public void Initialize(ServerStartupData startupData)
        {
            this.collection.Clear();
            this.cardsInKingdomCount.Clear();
            for (int i = 0; i < startupData.UserCollection.Count; i++)
            {
                // A template id that appears twice replaces the earlier card in the map but is
                // counted twice toward the kingdom.
                this.collection[startupData.UserCollection[i].CardTemplate.Id] = startupData.UserCollection[i];
                Kingdom kingdom = startupData.UserCollection[i].Kingdom;
                this.IncrementKingdom(kingdom);
            }
        }

        private void OnPlayerGameInfoReceived(PlayerGameInfoData data)
        {
            foreach (GiftedRewardData current in data.Gifts)
            {
                // Each gift's rewards are applied in turn, through the same path as any other
                // reward.
                this.OnRewardsGained(current.Rewards);
            }
        }

        private void OnMatchReward(MatchEndData matchEndData)
        {
            this.OnRewardsGained(matchEndData.UserDataUpdate);
        }

        private void OnRewardsGained(ReceiveStoreItemData receiveStoreItemData)
        {
            this.OnRewardsGained(receiveStoreItemData.userDataUpdate);
        }

        private void OnRewardsGained(UserDataUpdate userDataUpdate)
        {
            userDataUpdate.ForEachCardChange(delegate(string templateId, DataUpdate cardDataUpdate)
            {
                // The Current value of each change is written as the card's experience, so it
                // replaces the old value rather than adding to it.
                this.UpdateCard(templateId, cardDataUpdate.Current);
            });
        }

        private void OnCardFused(CardDataUpdate cardDataUpdate, UserDataUpdate userDataUpdate)
        {
            CollectionCard card = this.GetCard(cardDataUpdate.CardId);
            // Level and experience are copied straight from the fusion data onto the stored card
            // object.
            card.Level = cardDataUpdate.NewLevel;
            card.CurrentExperience = cardDataUpdate.NewCurrentExperience;
        }

        public bool Contains(string cardId)
        {
            return this.collection.ContainsKey(cardId);
        }

        public int GetLevel(string cardId)
        {
            CollectionCard result;
            if (!this.collection.TryGetValue(cardId, out result))
            {
                // A card that is not in the collection reports level 1.
                return 1;
            }
            return result.Level;
        }

        public CollectionCard GetCard(string cardId)
        {
            CollectionCard result;
            if (!this.collection.TryGetValue(cardId, out result))
            {
                return null;
            }
            return result;
        }
        public CollectionCard[] GetAllCards()
        {
            // Returns a fresh array in Dictionary enumeration order, which is not a defined order.
            // CreateStarterDeck picks cards in this order.
            return this.collection.Values.ToArray<CollectionCard>();
        }
        public void UpdateCard(string templateId, int amount)
        {
            CollectionCard collectionCard;
            if (!this.collection.TryGetValue(templateId, out collectionCard))
            {
                collectionCard = this.CreateCard(templateId);
            }
            // Example: an update of 40 for a new template creates a level-1 card with experience
            // 0, then sets its experience to 40.
            collectionCard.CurrentExperience = amount;
        }

        private CollectionCard CreateCard(string templateId)
        {
            // Uses the level-1 template and level-1 collection card. CreateCard's zero experience
            // is overwritten right after by UpdateCard.
            CardTemplate cardTemplate = this.cardConfigManager.Reference.GetCardTemplate(templateId, 1);
            CollectionCard collectionCard = cardTemplate.GetCollectionCard(1);
            collectionCard.CurrentExperience = 0;
            this.collection[templateId] = collectionCard;
            this.IncrementKingdom(cardTemplate.Kingdom);
            return collectionCard;
        }

        private void IncrementKingdom(Kingdom kingdom)
        {
            // A kingdom is added at 0 the first time it is seen, so that the increment has a key
            // to update.
            if (!this.cardsInKingdomCount.ContainsKey(kingdom))
            {
                this.cardsInKingdomCount.Add(kingdom, 0);
            }
            this.cardsInKingdomCount[kingdom] += 1;
        }

        public int CardsInKingdom(Kingdom kingdom)
        {
            // Even a read adds a zero entry for an unseen kingdom, so querying a kingdom changes
            // the map.
            if (!this.cardsInKingdomCount.ContainsKey(kingdom))
            {
                this.cardsInKingdomCount.Add(kingdom, 0);
            }
            return this.cardsInKingdomCount[kingdom];
        }
    }
}
