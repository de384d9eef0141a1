/*
 * Presents a pack reward: the matching pack model appears, a rewarded-video upgrade may be
 * offered, and then the pack opens and its cards are revealed one at a time. OnWindowInitialized
 * maps pack IDs to pack animators and clones a second card-opening animator. Setup picks the pack
 * animator for the reward, ShowEnumerator runs the reveal, and HideEnumerator tears it down. Two
 * card-opening animators and two cached card visuals alternate by card index, so one card can hide
 * while the next shows. currentState and currentIndex, written during the reveal, tell
 * HideEnumerator which card to hide and how long to wait first.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Animations;
using Pelsara.Framework.Audio;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Promises;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class PackRewardGUI : BaseRewardGUI
    {
        /// <summary>
        /// Phase of the card currently on screen; HideEnumerator reads it to decide whether that
        /// card still needs hiding and how long to wait before doing so.
        /// </summary>
        private enum CardShowState
        {
            Showing,
            Waiting,
            Hiding,
        }

        private Pelsara.Mirage.Rewards.PackReward reward;

        /// <summary>
        /// Filled in OnWindowInitialized from every PackID under this object, inactive ones
        /// included, keyed by PackID.PackId; a duplicate ID makes Add throw.
        /// </summary>
        private Dictionary<string, CardPackAnimatorController> packIDToCardAnimator;

        [SerializeField] private TextButtonSubPrefab upgradeButton;
        [SerializeField] private Pelsara.Mirage.Ads.RewardVideo.RewardedVideoAdPlacement adPlacement;
        [SerializeField] private Sprite watchAdSprite;
        [SerializeField] private CardOpeningAnimatorController cardOpeningAnimator;
        /// <summary>
        /// Holds exactly two animators, the serialized one and its clone, used in turn by card
        /// index modulo the length.
        /// </summary>
        private CardOpeningAnimatorController[] animationHolders;
        /// <summary>
        /// Parallel to animationHolders: slots are filled lazily in ShowEnumerator and are released
        /// and nulled in HideEnumerator.
        /// </summary>
        private CardVisuals[] cachedCardVisuals;

        private ServiceReference<Pelsara.Mirage.Analytics.KongAnalyticsService> analyticsService;
        private ServiceReference<VisualsManager> visualsManager;
        private ServiceReference<Pelsara.Mirage.Client.ICardConfigManager> cardConfigManager;
        private ServiceReference<ILocalizationService> localizationService;

        private CardPackAnimatorController cardPackAnimatorController;
        private CardShowState currentState = CardShowState.Waiting;

        [SerializeField] private AudioGroup showSound;
        [SerializeField] private AudioGroup upgradeSound;
        [SerializeField] private AudioGroup disappearSound;

        [SerializeField] private GameObject[] bookShineMeshes;
        [SerializeField] private GameObject[] deckBoxShineMeshes;

        /// <summary>
        /// Slot of the card shown last in both arrays; for example the third card (i = 2) uses slot
        /// 0.
        /// </summary>
        private int currentIndex;

        public override void OnWindowInitialized(Window window)
        {
            base.OnWindowInitialized(window);

            // Guard so the clone is created once, even if the window is initialized again.
            if (animationHolders == null)
                InstantiateCardAnimators();

            packIDToCardAnimator = new Dictionary<string, CardPackAnimatorController>();

            var packIDs = GetComponentsInChildren<PackID>(true);
            foreach (var packId in packIDs)
            {
                var cardPackAnimator = packId.gameObject.GetComponent<CardPackAnimatorController>();
                // Every pack model starts hidden; ShowEnumerator activates only the selected one.
                cardPackAnimator.gameObject.SetActive(false);
                packIDToCardAnimator.Add(packId.PackId, cardPackAnimator);
            }
        }

        private void InstantiateCardAnimators()
        {
            // The clone gets the same parent and local transform, so both holders animate from the
            // same spot, and it stays inactive until a card needs it.
            var cardPackAnimatorController=Instantiate(cardOpeningAnimator);
            cardPackAnimatorController.transform.parent = cardOpeningAnimator.transform.parent;
            cardPackAnimatorController.transform.localPosition = cardOpeningAnimator.transform.localPosition;
            cardPackAnimatorController.transform.localRotation = cardOpeningAnimator.transform.localRotation;
            cardPackAnimatorController.transform.localScale = cardOpeningAnimator.transform.localScale;
            cardPackAnimatorController.gameObject.SetActive(false);

            animationHolders = new CardOpeningAnimatorController[2];
            animationHolders[0] = cardOpeningAnimator;
            animationHolders[1] = cardPackAnimatorController;
            cachedCardVisuals = new CardVisuals[2];
        }

        private void OnWatchAdClicked()
        {
            // Ignores clicks once the window is no longer active in the hierarchy.
            if (!gameObject.activeInHierarchy) return;

            InfoPopupWindow.ShowButtonOrClose(string.Empty, localizationService.Reference.GetString("pack-upgrade-message"),
                new ButtonData("watch-ad-button", watchAdSprite, () =>
                {
                    OnWatchAd();
                }));
        }

        /// <summary>
        /// Plays the rewarded video, then sets up a one-shot listener for the server's ad reward
        /// before sending the ad-watched message. The first PackReward in that update becomes the
        /// new reward, with the old cards appended, and ReplaceEnumerator swaps the pack. A
        /// rejection at any step shows the ad-failure popup. The same promise is passed to
        /// analytics and the status window.
        /// </summary>
        private Promises.IPromise OnWatchAd()
        {
            // Hidden at once so the upgrade cannot be started again while the ad flow runs.
            upgradeButton.gameObject.SetActive(false);

            var startOperation = new System.Func<Promises.IPromise>(() =>
            {
                return this.videoManager.Reference.ShowRewardedVideo(adPlacement);
            });

            Promises.IPromise operation = startOperation().Then<Rewards.PackReward>(() =>
            {
                var multiplayerService = Service<MultiplayerService>.Instance;
                var adRewardPromise = multiplayerService.ListenOnce<ReceiveAdRewardListener, UserDataUpdate>()
                    .Catch((exception) => { Promise.Rejected(exception); })
                    .Then<Rewards.PackReward>((userDataUpdate) =>
                    {
                        var reward = userDataUpdate.Rewards.OfType<Pelsara.Mirage.Rewards.PackReward>().FirstOrDefault();
                        analyticsService.Reference.EconomyTransaction("AD Reward", "", "Pack Upgrade", userDataUpdate);
                        return Promise<PackReward>.Resolved(reward);
                    });
                // Sent only after ListenOnce is registered, so the server's reply cannot arrive
                // unheard.
                multiplayerService.SendAdWatched("pack-bonus-reward");
                return adRewardPromise;
            }).Then(newPackReward =>
            {
                // The original cards follow the new ones: 5 upgrade cards plus 3 original cards
                // gives 8 reveals.
                newPackReward.Content.AddRange(reward.Content);
                StartCoroutine(ReplaceEnumerator(newPackReward));
                return Promise.Resolved();
            }).Catch(exc =>
            {
                InfoPopupWindow.ShowConfirmOrClose(string.Empty, localizationService.Reference.GetString("ad-failure"));
                Debug.LogError(exc.Message);
            });

            this.analyticsService.Reference.AdStart(operation, "Reward Video", "Shop", "Pack Upgrade");
            StatusWindow.Show(operation, true, 0f, true);

            return operation;
        }

        private void RewardAdReward(PackReward newPackReward)
        {
            newPackReward.Content.AddRange(reward.Content);
            StartCoroutine(ReplaceEnumerator(newPackReward));
        }

        /// <summary>
        /// Cross-fades from the old pack model to the upgraded one. Both animators get Upgrade
        /// together, and the new model's children stay hidden for the first 0.8 s before the
        /// children swap. After another 0.2 s the old model is deactivated and its children are
        /// re-enabled, so it is whole if selected later. The new pack then plays its show
        /// animation.
        /// </summary>
        private IEnumerator ReplaceEnumerator(PackReward newPackReward)
        {
            var oldBook = cardPackAnimatorController;
            reward = newPackReward;
            // reward must be assigned first, because the lookup reads reward.PackId.
            SetPackAnimatorController();

            var newBook = cardPackAnimatorController;
            newBook.gameObject.SetActive(true);
            for (var i = 0; i < newBook.transform.childCount; i++)
                newBook.transform.GetChild(i).gameObject.SetActive(false);

            oldBook.Animator.SetTrigger("Upgrade");
            newBook.Animator.SetTrigger("Upgrade");

            PlayUpgradeSound();

            yield return new WaitForSeconds(0.8f);

            for (var i = 0; i < oldBook.transform.childCount; i++)
                oldBook.transform.GetChild(i).gameObject.SetActive(false);
            for (var i = 0; i < newBook.transform.childCount; i++)
                newBook.transform.GetChild(i).gameObject.SetActive(true);

            yield return new WaitForSeconds(0.2f);

            oldBook.gameObject.SetActive(false);
            for (var i = 0; i < oldBook.transform.childCount; i++)
                oldBook.transform.GetChild(i).gameObject.SetActive(true);

            yield return cardPackAnimatorController.ShowEnumerator();
        }

        public override void Setup(Pelsara.Mirage.Rewards.Reward currentReward)
        {
            reward = (Pelsara.Mirage.Rewards.PackReward) currentReward;
            // Cleared first because SetPackAnimatorController leaves the field untouched when
            // PackId is null or empty. Without this, a previous reward's pack would be reused
            // instead of the default.
            this.cardPackAnimatorController = null;
            SetPackAnimatorController();
        }

        /// <summary>
        /// TryGetValue writes null on a miss, so an unknown ID and a cleared field both fall back
        /// to the first entry in the dictionary. Values.First throws if no PackID was found.
        /// </summary>
        private void SetPackAnimatorController()
        {
            var packId = reward.PackId;
            if (!string.IsNullOrEmpty(packId))
            {
                packIDToCardAnimator.TryGetValue(packId, out cardPackAnimatorController);
            }

            if (cardPackAnimatorController == null)
            {
                Debug.LogError("Can't found a pack with ID: " + packId + " using the default one");
                cardPackAnimatorController = packIDToCardAnimator.Values.First();
            }
        }

        /// <summary>
        /// A null array does nothing; null entries inside it are not checked.
        /// </summary>
        private void SetObjectsActive(GameObject[] gameObjects, bool enabled)
        {
            if (gameObjects == null)
                return;

            for (var i = 0; i < gameObjects.Length; i++)
            {
                var obj = gameObjects[i];
                obj.SetActive(enabled);
            }
        }

        public override IEnumerator ShowEnumerator()
        {
            // The chosen model's PackType decides which shine set is on; any other type leaves
            // both sets as they were.
            var packId = cardPackAnimatorController.GetComponentInChildren<PackID>(true);
            cardPackAnimatorController.gameObject.SetActive(true);

            switch (packId.PackType)
            {
                case PackType.Book:
                    SetObjectsActive(bookShineMeshes, true);
                    SetObjectsActive(deckBoxShineMeshes, false);
                    break;
                case PackType.Deck:
                    SetObjectsActive(bookShineMeshes, false);
                    SetObjectsActive(deckBoxShineMeshes, true);
                    break;
            }

            PlayShowSound();

            yield return cardPackAnimatorController.ShowEnumerator();

            // The upgrade is offered only if the reward allows it and an ad is available for this
            // placement.
            var showUpgradeButton = reward.HasAdUpgrade && videoManager.Reference.IsAvailable(adPlacement);
            upgradeButton.gameObject.SetActive(showUpgradeButton);
            // Added on every show and removed in HideEnumerator, so listeners do not pile up
            // across shows.
            upgradeButton.Instance.Button.onClick.AddListener(OnWatchAdClicked);

            // Wait until user clicks
            yield return WaitForUserInput();

            // Input that arrives before the pack finishes showing is absorbed, and the wait
            // repeats until IsShown.
            while (!cardPackAnimatorController.IsShown)
                yield return WaitForUserInput();

            upgradeButton.gameObject.SetActive(false);

            yield return cardPackAnimatorController.OpenEnumerator();

            // In debug builds any card shows the skip button; otherwise more than 10 cards are
            // needed, for example 11.
            var showSkip = reward.Content.Count > (Debug.isDebugBuild ? 0 : 10);
            if (showSkip)
                skipButton.gameObject.SetActive(true);

            for (int i = 0; i < reward.Content.Count; i++)
            {
                var cardReward = reward.Content[i];
                var cardTemplate = cardConfigManager.Reference.GetCardTemplate(cardReward.TemplateId);

                currentIndex = i % animationHolders.Length;
                // The first use of a slot gets visuals from VisualsManager; later uses reset and
                // reinitialize the same object with the new template.
                if (this.cachedCardVisuals[currentIndex] == null)
                    this.cachedCardVisuals[currentIndex] = visualsManager.Reference.GetCardVisuals(cardTemplate.GetCollectionCard(1), CardVisuals.Size.Big);
                else
                {
                    this.cachedCardVisuals[currentIndex].Reset();
                    this.cachedCardVisuals[currentIndex].Initialize(cardTemplate);
                    this.cachedCardVisuals[currentIndex].SetGraphicsSize(CardVisuals.Size.Big);
                    this.cachedCardVisuals[currentIndex].Display();
                }
                var animatedCardVisuals = this.cachedCardVisuals[currentIndex];
                animatedCardVisuals.transform.SetParent(transform, false);
                // Passed inactive to the opening animator through CardToRewardData.
                animatedCardVisuals.gameObject.SetActive(false);

                var cardOpeningAnimator = animationHolders[currentIndex];
                cardOpeningAnimator.gameObject.SetActive(true);
                cardOpeningAnimator.transform.SetAsFirstSibling();

                var cardToRewardData = new CardToRewardData()
                {
                    CardVisuals = animatedCardVisuals,
                    CardType = cardTemplate.CardType,
                    CardRarity = cardTemplate.Rarity,
                    CardKingdom = cardTemplate.Kingdom,
                    IsNewCard = cardReward.NewCard,
                };

                var showCardRoutine = cardOpeningAnimator.ShowCard(cardToRewardData);
                // Re-dispatches visual changes ten times at 0.15 s intervals, 1.5 s in all,
                // alongside the reveal.
                StartCoroutine(UpdateVisualsAfterDelays(animatedCardVisuals));

                currentState = CardShowState.Showing;

                while (!showCardRoutine.Ended)
                    yield return null;

                animatedCardVisuals.DispatchCardVisualsChange();

                // Waiting marks a card that is fully shown; an exit now needs an explicit hide of
                // it.
                currentState = CardShowState.Waiting;

                yield return WaitForUserInput(0.2f);
                
                currentState = CardShowState.Hiding;
                // The hide is started without waiting; the next card uses the other holder, so the
                // two overlap.
                cardOpeningAnimator.HideCard();
            }        

            yield return new WaitForSeconds(0.5f);
        }

        private IEnumerator UpdateVisualsAfterDelays(CardVisuals cardVisuals)
        {
            for (var i = 0;i < 10;i++)
            {
                yield return new WaitForSeconds(0.15f);
                cardVisuals.DispatchCardVisualsChange();
            }
        }

        /// <summary>
        /// In Waiting the current card is hidden after 0.2 s, in Showing after a 1 s wait for the
        /// reveal, and in Hiding no extra step is needed. The pack then closes, the cached visuals
        /// are released and nulled so the next show fetches fresh ones, and both holders are
        /// deactivated.
        /// </summary>
        public override IEnumerator HideEnumerator()
        {
            upgradeButton.gameObject.SetActive(false);
            upgradeButton.Instance.Button.onClick.RemoveAllListeners();
            skipButton.gameObject.SetActive(false);

            PlayDisappearSound();

            if (currentState == CardShowState.Waiting)
            {
                animationHolders[currentIndex].HideCard();
                yield return new WaitForSeconds(0.2f);
            }
            else if (currentState == CardShowState.Showing)
            {
                yield return new WaitForSeconds(1f);

                animationHolders[currentIndex].HideCard();
                yield return new WaitForSeconds(0.2f);
            }

            yield return cardPackAnimatorController.CloseAndHideEnumerator();
            cardPackAnimatorController.gameObject.SetActive(false);

            for (var i = 0;i < cachedCardVisuals.Length;i++)
            {
                visualsManager.Reference.ReleaseCardVisuals(cachedCardVisuals[i]);
                cachedCardVisuals[i] = null;
            }

            for (var i = 0;i < animationHolders.Length;i++)
                animationHolders[i].gameObject.SetActive(false);
        }

        public void PlayShowSound()
        {
            if(showSound != null)
                showSound.PlayRandom();
        }

        public void PlayDisappearSound()
        {
            disappearSound.PlayRandom();
        }

        public void PlayUpgradeSound()
        {
            upgradeSound.PlayRandom();
        }
    }
}
