using System;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Exceptions;
using Pelsara.Mirage.IAP;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Resources;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.Shop;
using Pelsara.Mirage.UI.CardVisualization;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Shop;
using Promises;
using TMPro;
using Xunit;

namespace Mirage.Tests
{
    /// <summary>Buying what the shop window offers, through the products the client's shop service holds.</summary>
    public class ShopTests
    {
        private static IShopService Shop => Service<IShopService>.Instance;
        private static IResourceService Resources => Service<IResourceService>.Instance;

        [Fact]
        public void ShopProductSpendsItsPriceAndGivesItsReward()
        {
            GameSession.Ready();
            int gems = Resources.GetAmount("hard"), gold = Resources.GetAmount("soft");

            // A bag of 500 gold for 20 gems, once the player confirms the price.
            IPromise purchase = Shop.GetProduct("gold-small").Purchase();
            Assert.True(GameSession.ConfirmPopup());

            Assert.Equal(PromiseState.Resolved, GameSession.Settle(purchase));
            GameSession.RewardsSeen();
            Assert.Equal(gems - 20, Resources.GetAmount("hard"));
            Assert.Equal(gold + 500, Resources.GetAmount("soft"));
        }

        [Fact]
        public void DailyCardOfferSpendsItsPriceAndGivesTheCard()
        {
            GameSession.MenuUsable();
            // The shop window asks for the day's offers when it opens; each card offer has a buy button.
            Assert.True(GameSession.Click(GameSession.Windows + "MainMenuWindow/shopButton"));
            const string offers = "PageView(Clone)/dragTransform/ShopCategoryCards(Clone)/cardOffers/";
            CardOfferVisualizer shown = null;
            Assert.True(GameSession.RunUntil(() => (shown = Enumerable.Range(1, 3).Select(i => GameSession.Find(offers + "cardOffer" + i)?.GetComponent<CardOfferVisualizer>())
                .FirstOrDefault(v => v?.Item != null && !v.Item.MaxReached)) != null));
            CardOffer offer = shown.Item;
            // The offer's card face, shown from its template, carries that card's own name.
            string name = Service<ILocalizationService>.Instance.GetString((Service<ICardConfigManager>.Instance.GetCardTemplate(offer.ProductId).LocalizationKey + "-name").ToUpper());
            Assert.Equal(name, shown.GetComponentInChildren<NameDisplay>().GetComponentInChildren<TextMeshProUGUI>().text);
            // The starter bundle's hero (the seed's Warlord), shown from its template too, carries its strength.
            const string bundleHero = "PageView(Clone)/dragTransform/ShopCategoryMain(Clone)/limitedOfferLayoutGroup/limitedOfferPrefab(Clone)/resourceVisualizer/rewardVisualsParent/CardVisuals(Clone)/face/strength/label";
            Assert.Equal(Assert.IsAssignableFrom<IVisualizableAsBuildingCard>(Service<ICardConfigManager>.Instance.GetCardTemplate("h101")).Strength.ToString(), GameSession.Find(bundleHero)?.GetComponent<TextMeshProUGUI>().text);
            int amount = Resources.GetAmount(offer.Resource);
            int copies = Service<ICardCollectionManager>.Instance.GetCard(offer.ProductId)?.CurrentExperience ?? 0;

            Assert.True(GameSession.Click(offers + shown.name + "/button/prefab(Clone)/button"));
            Assert.True(GameSession.ConfirmPopup());
            Assert.True(GameSession.RunUntil(() => Resources.GetAmount(offer.Resource) != amount));
            GameSession.RewardsSeen();

            Assert.Equal(amount - offer.Cost, Resources.GetAmount(offer.Resource));
            Assert.Equal(copies + 1, Service<ICardCollectionManager>.Instance.GetCard(offer.ProductId).CurrentExperience);
            // The shop's balance of that resource shows what is left.
            string balance = GameSession.Windows + "ShopWindow/" + (offer.Resource == "soft" ? "gold" : "gem") + "Amount/amountText";
            Assert.Equal(Service<ILocalizationService>.Instance.LocalizeNumber(Resources.GetAmount(offer.Resource)), GameSession.Find(balance).GetComponent<TextMeshProUGUI>().text);
        }

        [Fact]
        public void UnpaidStorePurchaseIsRefusedAndGivesNothing()
        {
            GameSession.Ready();
            int gems = Resources.GetAmount("hard");

            Exception refusal = null;
            IPromise purchase = ((StoreProduct)Shop.GetProduct("gems-small")).Purchase();
            purchase.Catch(e => refusal = e);

            // The store's payment check turns it down; nothing may arrive afterwards either.
            Assert.Equal(PromiseState.Rejected, GameSession.Settle(purchase));
            Assert.IsType<PurchaseFailureException>(refusal);
            GameSession.RunUntil(() => false, 1f);
            Assert.Equal(gems, Resources.GetAmount("hard"));
        }
    }
}
