/*
 * Shows one friend list row: name, localized level and status, and which background and buttons
 * appear for its list status, availability and the remove mode. Each Display recomputes every
 * visible element and rewires the accept and cancel buttons to the callbacks chosen for the
 * current state. The challenge button lists two game modes in a popup. While that popup is open,
 * it listens to friend list updates and reports a cancelled challenge once the friend stops being
 * Available. Accepting, rejecting, cancelling requests and unfriending are passed to the friends
 * service with the friend's user id.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Pelsara.Mirage.UI.Windows;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Visualizers
{
    public class FriendVisualizer : DataVisualizer<IFriendData>
    {
        private ServiceReference<ILocalizationService> localization;
        private ServiceReference<MultiplayerService> multiplayerService;
        private ServiceReference<IGameService> gameService;
        private ServiceReference<FriendsService> friendsService;

        [SerializeField]
        private TMP_Text nameLabel;

        [SerializeField]
        private TMP_Text levelLabel;

        [SerializeField]
        private TMP_Text statusLabel;

        [SerializeField]
        private Image activeBackground;

        [SerializeField]
        private Image inactiveBackground;

        [SerializeField]
        private Image removeBackground;

        [SerializeField]
        private Button challengeButton;

        [SerializeField]
        private GameObject inactiveChallengeButton;

        [SerializeField]
        private Button acceptButton;

        [SerializeField]
        private Button cancelButton;

        [SerializeField]
        private GameObject pendingStatus;

        /// <summary>
        /// Remove mode, turned on and off through SetRemoveFunctionality; while on, it hides the
        /// challenge and status elements and shows the remove background.
        /// </summary>
        private bool removeToggle = false;

        protected override void OnInitialize(IFriendData item)
        {
            // The challenge listener is added here and removed in OnReset, so each use from the
            // pool has exactly one.
            challengeButton.onClick.AddListener(OnChallengeClick);
        }

        protected override void OnReset()
        {
            removeToggle = false;
            challengeButton.onClick.RemoveListener(OnChallengeClick);
        }

        protected override void OnDisplay()
        {
            nameLabel.text = Item.Name;
            // The localized template is formatted with the friend's level as its {0} argument.
            levelLabel.text = string.Format(localization.Reference.GetString("mainmenu_leveltemplate"), Item.Level);
            // The status key is "friend_status_" followed by the availability enum's name.
            statusLabel.text = localization.Reference.GetString("friend_status_" + Item.AvailabilityStatus);

            bool showChallengeButtonActive = Item.AvailabilityStatus == FriendAvaiabilityStatus.Available && Item.ListStatus == FriendListStatus.Accepted;
            // The active background needs the list status to be the enum's default value and the
            // friend not to be Offline.
            bool backgroundActive = Item.ListStatus == default(FriendListStatus) && Item.AvailabilityStatus != FriendAvaiabilityStatus.Offline;
            bool pending = Item.ListStatus == FriendListStatus.Pending;
            bool request = Item.ListStatus == FriendListStatus.Request;

            activeBackground.gameObject.SetActive(backgroundActive);
            inactiveBackground.gameObject.SetActive(!backgroundActive);
            removeBackground.gameObject.SetActive(removeToggle);
            acceptButton.gameObject.SetActive(false);
            cancelButton.gameObject.SetActive(false);

            challengeButton.gameObject.SetActive(showChallengeButtonActive && !removeToggle);
            // The inactive placeholder stands in for the challenge button on rows that are neither
            // pending nor requests, outside remove mode.
            inactiveChallengeButton.SetActive(!showChallengeButtonActive && !pending && !request && !removeToggle);

            pendingStatus.SetActive(pending && !removeToggle);
            statusLabel.gameObject.SetActive(Item.AvailabilityStatus != FriendAvaiabilityStatus.Unknown && !removeToggle);

            Action AcceptButtonCallback = null;
            Action RejectButtonCallback = null;

            // Button roles by state: an incoming request shows accept and reject, or only reject
            // in remove mode; a pending row's cancel withdraws the request; remove mode on any
            // other row asks to unfriend. In every other case both buttons stay hidden and their
            // callbacks stay null.
            if (request)
            {
                if (removeToggle)
                {
                    acceptButton.gameObject.SetActive(false);
                    cancelButton.gameObject.SetActive(true);
                    RejectButtonCallback = OnRequestReject;
                }
                else
                {
                    acceptButton.gameObject.SetActive(true);
                    cancelButton.gameObject.SetActive(true);
                    AcceptButtonCallback = OnRequestAccept;
                    RejectButtonCallback = OnRequestReject;
                }
            }
            else if (pending)
            {
                acceptButton.gameObject.SetActive(false);
                cancelButton.gameObject.SetActive(true);
                RejectButtonCallback = OnRequestCancel;
            }
            else if (removeToggle)
            {
                acceptButton.gameObject.SetActive(false);
                cancelButton.gameObject.SetActive(true);
                RejectButtonCallback = OnRemoveClick;
            }

            // Listeners are cleared before adding, so repeated Display calls, such as those from
            // SetRemoveFunctionality, do not stack handlers. Each click runs the callbacks picked
            // in this call.
            acceptButton.onClick.RemoveAllListeners();
            acceptButton.onClick.AddListener(() =>
            {
                AcceptButtonCallback.Dispatch();
            });

            cancelButton.onClick.RemoveAllListeners();
            cancelButton.onClick.AddListener(() =>
            {
                RejectButtonCallback.Dispatch();
            });
        }

        public void SetRemoveFunctionality(bool active)
        {
            removeToggle = active;
            // Redisplaying applies the new mode at once, since all visibility depends on
            // removeToggle.
            Display();
        }

        private void OnChallengeClick()
        {
            string challengeBodyText = localization.Reference.GetString("friend_challenge_mode_selection");
            if (challengeBodyText.Contains("{0}"))
            {
                challengeBodyText = string.Format(challengeBodyText, Item.Name);
            }

            // Declared as null first so the lambda can refer to itself when it unsubscribes.
            Action onFriendAvailabilityChange = null;
            onFriendAvailabilityChange = () =>
            {
                // Updates are ignored while the friend is still Available. The first update that
                // shows another status unsubscribes and reports the challenge as cancelled.
                if (Item.AvailabilityStatus == Friends.FriendAvaiabilityStatus.Available)
                    return;

                friendsService.Reference.FriendsListUpdated -= onFriendAvailabilityChange;
                InfoPopupWindow.ShowConfirmOrClose(string.Empty, localization.Reference.GetString("friends_challenge_cancelled"));
            };

            // Subscribe to friend status change.
            friendsService.Reference.FriendsListUpdated += onFriendAvailabilityChange;

            // Choosing a mode and closing the popup both unsubscribe the watcher, so it does not
            // fire after the popup is gone.
            Action<string> onModeSelected = (mode) =>
            {
                friendsService.Reference.FriendsListUpdated -= onFriendAvailabilityChange;
                ChallengeFriend(mode);
            };
            Action onClose = () =>
            {
                friendsService.Reference.FriendsListUpdated -= onFriendAvailabilityChange;
            };
            InfoPopupWindow.Show(string.Empty, challengeBodyText,
                new ButtonData("friend_challenge_mode_default", null, () => onModeSelected("default"), true, true),
                new ButtonData("friend_challenge_mode_lvl1", null, () => onModeSelected("lvl1"), true, true),
                (InputFieldData)null, true, onClose);
        }

        private void ChallengeFriend(string gameMode)
        {
            friendsService.Reference.ChallengeFriend(Item, gameMode);
        }

        private void OnRemoveClick()
        {
            string confirmSring = string.Format(localization.Reference.GetString("friends_remove_friend_confirm"), Item.Name);

            // Unfriending happens only on confirm; the cancel branch does nothing.
            InfoPopupWindow.ShowConfirmOrCancel(string.Empty, confirmSring, () =>
            {
                friendsService.Reference.UnfriendFriend(Item.UserId);
            }, () =>
            {
                //Nothing to do :)
            });
        }

        private void OnRequestCancel()
        {
            friendsService.Reference.CancelFriendRequest(Item.UserId);
        }

        private void OnRequestAccept()
        {
            friendsService.Reference.RespondToRequest(Item.UserId, true);
        }

        private void OnRequestReject()
        {
            friendsService.Reference.RespondToRequest(Item.UserId, false);
        }
    }
}
