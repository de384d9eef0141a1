/*
 * Shows objectToShow while the friends list holds at least one pending request. On window show it
 * checks once and then rechecks on every FriendsListUpdated. On window hide it unsubscribes, so
 * show and hide calls must pair up or the handler stays attached.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Friends;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    public class ShowOnInvites : MonoBehaviour, IOnWindowShow, IOnWindowHide
    {
        private ServiceReference<FriendsService> friendsService;
        
        [SerializeField]
        private GameObject objectToShow;

        public void OnWindowShow()
        {
            // Checks right away so the marker is correct before the first update event arrives.
            this.OnFriendsListUpdated();

            friendsService.Reference.FriendsListUpdated += OnFriendsListUpdated;
        }

        public void OnWindowHide()
        {
            friendsService.Reference.FriendsListUpdated -= OnFriendsListUpdated;
        }

        private void OnFriendsListUpdated()
        {
            var firstFriendRequest = friendsService.Reference.Friends.FirstOrDefault(f => f.ListStatus == FriendListStatus.Request);

            ShowObject(firstFriendRequest != null);
        }

        private void ShowObject(bool show)
        {
            if (objectToShow.activeInHierarchy == show)
            {
                return;
            }

            objectToShow.SetActive(show);
        }
    }
}
