/*
 * Shows a gold reward as a coin stack that drops in, then its amount. When the reward allows it
 * and an ad is available, a button offers a coin boost through a rewarded video. A successful ad
 * adds the server-granted coins to the stored reward, drops the extra coins and counts the number
 * up. HideEnumerator clears the button listeners that ShowEnumerator adds, so listeners do not
 * pile up across repeated shows.
 */
using DG.Tweening;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Pelsara.Mirage.Ads.RewardVideo;
using Pelsara.Mirage.Analytics;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Rewards;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Promises;

namespace Pelsara.Mirage.UI.Windows.RewardDisplay
{
    public class GoldRewardGUI : CountableRewardGUI<GoldRewardGUI.GoldAnimationParams>
    {
        [SerializeField] protected RewardStackGUI coinStack = default;
        [SerializeField] protected TextButtonSubPrefab upgradeButton;
        [SerializeField] protected RewardedVideoAdPlacement adPlacement = default;
        [SerializeField] protected Sprite watchAdSprite = default;

        private ServiceReference<KongAnalyticsService> analyticsService;
        private ServiceReference<ILocalizationService> localizationService;

        private ResourceReward reward;

        protected Vector3 stackPosition;

        [System.Serializable]
        public struct GoldAnimationParams : AnimationParams
        {
            public float Duration;
            public float XOffset1;
            public float XOffset2;
        }

        public override void OnWindowInitialized(Window window)
        {
            base.OnWindowInitialized(window);

            stackPosition = coinStack.transform.localPosition;
        }

        /// <summary>
        /// Ignored while the panel is inactive. Otherwise a confirmation popup is shown, and its
        /// button runs OnWatchAd.
        /// </summary>
        protected void OnWatchAdClicked()
        {
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            InfoPopupWindow.ShowButtonOrClose(string.Empty, localizationService.Reference.GetString("coin-boost-message"), new ButtonData("watch-ad-button", watchAdSprite, OnWatchAd));
        }

        protected void OnWatchAd()
        {
            // The button is hidden before the ad starts, so the boost cannot be requested twice.
            upgradeButton.gameObject.SetActive(false);

            var promiseFunction = new System.Func<IPromise>(() =>
            {
                return videoManager.Reference.ShowRewardedVideo(adPlacement);
            });

            var promise = promiseFunction()
                .Then(() =>
                {
                    MultiplayerService multiplayerService = Service<MultiplayerService>.Instance;
                    // The one-time listener for the ad reward reply is created before the
                    // ad-watched message is sent, so the reply cannot arrive before anything is
                    // listening for it.
                    var listen = multiplayerService
                        .ListenOnce<ReceiveAdRewardListener, UserDataUpdate>()
                        .Catch((System.Exception exception) => Promise.Rejected(exception))
                        .Then((userDataUpdate) =>
                        {
                            // Only the first ResourceReward in the server update is used as the
                            // boost.
                            var newReward = userDataUpdate.Rewards.OfType<ResourceReward>().FirstOrDefault();

                            analyticsService.Reference.EconomyTransaction("AD Reward", string.Empty, "Coin Boost", userDataUpdate);

                            return Promise<ResourceReward>.Resolved(newReward);
                        });

                    multiplayerService.SendAdWatched("coin-bonus-reward");
                    return listen;
                })
                .Then((newReward) =>
                {
                    // The stored reward is replaced with one holding the summed amount. Only the
                    // new coins are added to the stack, on top of those already shown.
                    reward = new ResourceReward(reward.Resource.Id, reward.Amount + newReward.Amount);
                    coinStack.AddStackObjects(newReward.Amount);
                    PlayDropSound();

                    float duration = coinStack.CalculateAnimationDuration(newReward.Amount);
                    Routine.WaitForSeconds(duration, () =>
                    {
                        // ShowAmount runs once the new coins have landed. Because the displayed
                        // value is nonzero, it counts up to the new total.
                        ShowAmount(reward.Amount);
                    });

                    return Promise.Resolved();
                })
                .Catch((exc) =>
                {
                    InfoPopupWindow.ShowConfirmOrClose(string.Empty, localizationService.Reference.GetString("ad-failure"));
                    Debug.LogError(exc.Message);
                });

            // The same promise feeds ad analytics and the status window, so both follow the whole
            // chain, not just the video.
            analyticsService.Reference.AdStart(promise, "Reward Video", "End of Battle", "Coin Boost");
            StatusWindow.Show(promise, true);
        }

        public override void Setup(Reward currentReward)
        {
            this.reward = (ResourceReward) currentReward;
            coinStack.DisableAllStackObjects();
        }

        public override IEnumerator ShowEnumerator()
        {
            upgradeButton.gameObject.SetActive(false);

            coinStack.transform.localPosition = stackPosition;

            // Unlike the gem panel, one stack object is added per coin.
            coinStack.AddStackObjects(reward.Amount);

            PlayDropSound();

            float duration = coinStack.CalculateAnimationDuration(reward.Amount);

            yield return new WaitForSeconds(duration);

            ShowAmount(reward.Amount);

            // The listener is added on every show, even when the button stays hidden.
            bool showUpgradeButton = reward.HasAdUpgrade && videoManager.Reference.IsAvailable(adPlacement);
            upgradeButton.gameObject.SetActive(showUpgradeButton);
            upgradeButton.Instance.Button.onClick.AddListener(OnWatchAdClicked);

            yield return WaitForUserInput();
        }

        /// <summary>
        /// Hiding the button and removing all listeners here pairs with the AddListener in
        /// ShowEnumerator.
        /// </summary>
        public override IEnumerator HideEnumerator()
        {
            upgradeButton.gameObject.SetActive(false);
            upgradeButton.Instance.Button.onClick.RemoveAllListeners();

            HideAmount();

            float duration = AnimationParams.Duration;
            coinStack.MoveObjects(AnimationParams.XOffset1, duration);
            coinStack.transform.DOLocalMoveX(AnimationParams.XOffset2, duration)
                .SetEase(Ease.InQuad);

            PlayDisappearSound();

            yield return new WaitForSeconds(duration);
        }
    }
}
