/*
 * Handles a product bought for real money through the platform store service. Purchase hands the
 * product to IStoreService.Purchase and wraps the result in a new promise. For deck products it
 * first runs HandleDeck, which may ask the player to free a deck slot, and after a successful
 * purchase AddDeck builds a deck from the card rewards, saves it and selects it.
 * Initialize(string) only sets the platform-specific id and is separate from the base Initialize.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Configs.General;
using Pelsara.Mirage.Multiplayer.Socket.MessageData;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using Promises;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Pelsara.Mirage.IAP {
    public class StoreProduct : Product {
        private ServiceReference<IStoreService> storeService = new ServiceReference<IStoreService>();
        private ServiceReference<IDeckManager> deckService = new ServiceReference<IDeckManager>();
        private ServiceReference<GameDataService> gameData = new ServiceReference<GameDataService>();
        private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();

        public StoreProduct(string productId, ProductConfigData productData, DiscountsConfigData discountData = null) :
            base(productId, productData, discountData) {
        }

        public string StoreProductId { get; private set; }
        /// <summary>
        /// Filled by the store service from server price data, for example "$ 4.99" on Steam.
        /// </summary>
        public string LocalizedPrizeString { get; set; }

        public void Initialize(string storeProductId) {
            StoreProductId = storeProductId;
        }

        /// <summary>
        /// The deck takes the kingdom of the last card whose kingdom is not None, and every card
        /// reward's template id is added. The id of the saved deck becomes the selected deck.
        /// </summary>
        private void AddDeck() {
            DeckTemplate deckTemplate = new DeckTemplate();
            deckTemplate.Name = Title;
            for (int i = 0; i < cardRewards.Count; i++) {
                if (cardRewards[i].CardTemplate.Kingdom != Kingdom.None) {
                    deckTemplate.Kingdom = cardRewards[i].CardTemplate.Kingdom;
                }
                deckTemplate.AddCard(cardRewards[i].TemplateId);
            }

            deckService.Reference.SaveDeck(deckTemplate, (deckId) => {
                gameData.Reference.SelectedDeckID = deckId;
            });

            ShopWindow.ShowAfterRewards(WindowID.DeckEditWindow);
        }

        /// <summary>
        /// Resolves at once below GeneralConfig.MaxDecks. Otherwise the player is asked: accept
        /// removes the last deck in GetAllDecks and resolves, discard rejects with null.
        /// </summary>
        private IPromise HandleDeck() {
            var promise = new Promise();
            if (deckService.Reference.DeckAmount < GeneralConfig.MaxDecks) {
                promise.Resolve();
            } else {
                InfoPopupWindow.ShowAcceptOrDiscard(string.Empty, localization.Reference.GetString("message_remove_deck"),
                    () => {
                        var allDecks = deckService.Reference.GetAllDecks();
                        deckService.Reference.RemoveDeck(allDecks[allDecks.Count - 1]);
                        promise.Resolve();
                    }, () => {
                        promise.Reject(null);
                    });
            }
            return promise;
        }

        public override Promises.IPromise Purchase() {
            if (IsDeck) {
                var promise = new Promise();

                // AddDeck runs only once the outer promise resolves, which is after the store
                // purchase succeeds.
                promise.Then(() => {
                    AddDeck();
                });

                HandleDeck()
                    .Then(() => {
                        IPromise purchasePromise = storeService.Reference.Purchase(this);
                        purchasePromise
                            .Then(() => {
                                promise.Resolve();
                            })
                            .Catch(_ => {
                                // A store failure is rejected with null, dropping its exception,
                                // while HandleDeck rejections pass their reason through.
                                promise.Reject(null);
                            });
                    })
                    .Catch(a => {
                        promise.Reject(a);
                    });
                return promise;
            } else {
                // For products that are not decks, the store result is passed through, keeping the
                // rejection reason.
                var purchasePromise = storeService.Reference.Purchase(this);
                var promise = new Promise();
                purchasePromise
                    .Then(() => {
                        promise.Resolve();
                    })
                    .Catch(a => {
                        promise.Reject(a);
                    });
                return promise;
            }
        }
    }
}
