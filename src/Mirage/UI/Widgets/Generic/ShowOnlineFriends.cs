/*
 * Shows objectToShow and a count of online friends, refreshing on window show and on every
 * FriendsListUpdated until the window hides. The subscription is added on show and removed on
 * hide, so the two calls must pair up.
 */
using System;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Friends;
using TMPro;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnlineFriends : MonoBehaviour, IOnWindowShow, IOnWindowHide
    {
        private ServiceReference<FriendsService> friendsService;

        [SerializeField]
        private GameObject objectToShow;

        [SerializeField]
        private TextMeshProUGUI label;

        public void OnWindowShow()
        {
            this.OnFriendsListUpdated();

            friendsService.Reference.FriendsListUpdated += OnFriendsListUpdated;
        }

        public void OnWindowHide()
        {
            friendsService.Reference.FriendsListUpdated -= OnFriendsListUpdated;
        }

        private void OnFriendsListUpdated()
        {
            // Uses >= so any status ordered at or above Available also counts as online.
            Func<IFriendData, bool> friendIsOnline = friend => friend.AvailabilityStatus >= FriendAvaiabilityStatus.Available;
            int onlineFriends = friendsService.Reference.Friends.Count(friendIsOnline);

            ShowObject(onlineFriends);
        }

        private void ShowObject(int amount)
        {
            // Hides the object at a count of zero, but the label below is still written, so it
            // holds the latest count, 0 included, while hidden.
            bool show = amount > 0;

            if (objectToShow.activeInHierarchy != show)
            {
                objectToShow.SetActive(show);
            }

            label.text = amount.ToString();
        }
    }
}
