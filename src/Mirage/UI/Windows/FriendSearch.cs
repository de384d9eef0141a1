/*
 * Drives a friend-search panel. Typing enables the search button. A search click registers a
 * one-shot listener for a found-friend reply, then sends the typed partial user id. The reply
 * either shows the found user with adding enabled, or shows a localized message. The friendData
 * field holds the current result and is shared by the search reply, the add click and the incoming
 * friend-request callback. UpdateMessage and UpdateFriendVisualizer both toggle friendVisualizer,
 * so whichever is called last decides whether the card stays visible.
 */
using System.Linq;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Widgets.Buttons;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
	public class FriendSearch : MonoBehaviour, IOnWindowInitialized, IOnWindowShow, IOnWindowHide
	{
		private ServiceReference<ILocalizationService> localization;
		private ServiceReference<MultiplayerService> multiplayerService;
		private ServiceReference<FriendsService> friendsService;
		private ServiceReference<UserDataService> userDataService;

		[SerializeField] private Button searchButton;
		[SerializeField] private Button addButton;
		[SerializeField] private InputFieldSubPrefab inputField;
		[SerializeField] private GameObject friendVisualizer;
		[SerializeField] private CanvasGroup friendCanvas;
		[SerializeField] private TMP_Text friendNameLabel;
		[SerializeField] private TextMeshProUGUI messageText;
		[SerializeField] private GameObject messageObject;

		private IFriendData friendData;

		public void OnWindowInitialized(Window window)
		{
			searchButton.onClick.AddListener(OnSearchClick);
			addButton.onClick.AddListener(OnAddClick);
			inputField.Instance.OnInputChangedEvent += OnInputChanged;

			multiplayerService.Reference.GetListener<FriendRequestListener>().AddCallback(OnFriendRequest);
		}

		/// <summary>
		/// Runs for each friend request from the multiplayer listener. If it concerns the user
		/// currently shown, the result is dropped and add is disabled, so that user cannot be added
		/// again from here.
		/// </summary>
		private void OnFriendRequest(IFriendData friendData)
		{
			if (this.friendData != null && this.friendData.UserId == friendData.UserId)
			{
				this.friendData = null;
				UpdateFriendVisualizer();
				addButton.interactable = false;
				UpdateMessage("friends_search_already_in_list");
			}
		}

		private void OnInputChanged(string inputValue)
		{
			searchButton.interactable = inputValue.Length > 0;
		}

		public void OnWindowShow()
		{
			inputField.Instance.SetPlaceholderText(localization.Reference.GetString("friends_search_field_template"));
			inputField.Instance.SetText(string.Empty);
			searchButton.interactable = false;

			friendData = null;
			UpdateFriendVisualizer();
		}

		public void OnWindowHide()
		{
			searchButton.interactable = false;
		}

		private void OnSearchClick()
		{
			// The listener is registered before SendFriendFind below, so it is already in place by
			// the time a reply can come back.
			multiplayerService.Reference.ListenOnce<FriendFoundListener, IFriendData>()
				.Then(foundFriendData => {
					friendData = foundFriendData;
					UpdateFriendVisualizer(foundFriendData);
					// The local user's id is turned into text so it can be compared with the found
					// user's UserId.
					bool isSelf = friendData.UserId == userDataService.Reference.UserData.UserID.ToString();

					if (isSelf)
					{
						addButton.interactable = false;
						UpdateMessage("friends_search_self");
						return;
					}

					// Only show the add buttton if the friend isn't already added.
					bool isAlreadyAdded = friendsService.Reference.Friends.FirstOrDefault(f => f.UserId == friendData.UserId) != null;

					if (isAlreadyAdded)
					{
						addButton.interactable = false;
						UpdateMessage("friends_search_already_in_list");
						return;
					}

					inputField.Instance.SetText(string.Empty);
					addButton.interactable = true;
					UpdateMessage(null);
				})
				.Catch(exception => {
					friendData = null;
					UpdateFriendVisualizer();
					UpdateMessage("friends_search_not_found");
				});

			string partialUserId = inputField.Instance.GetText();
			multiplayerService.Reference.SendFriendFind(partialUserId);
		}

		private void OnAddClick()
		{
			// Relies on friendData set by a successful search; the add button is only made
			// interactable on that path.
			multiplayerService.Reference.SendFriendRequest(friendData.UserId);
			friendsService.Reference.AddFriend(friendData);
			UpdateMessage(("friends_friend_added"));

			friendData = null;
			UpdateFriendVisualizer();
		}

		private void UpdateMessage(string message)
		{
			// The message and the friend card are exclusive. A null or empty message shows the
			// card, and any key hides it and shows the text. For example,
			// UpdateMessage("friends_search_self") hides friendVisualizer.
			friendVisualizer.SetActive(string.IsNullOrEmpty(message));
			messageObject.SetActive(!string.IsNullOrEmpty(message));
			messageText.gameObject.SetActive(!string.IsNullOrEmpty(message));

			if (string.IsNullOrEmpty(message))
			{
				return;
			}

			// The argument is a localization key, not display text.
			messageText.text = localization.Reference.GetString(message);
		}

		private void UpdateFriendVisualizer(IFriendData friendData = null)
		{
			// Calling with no argument hides the card and only replays the fade and slide.
			friendVisualizer.SetActive(friendData != null);

			if (friendData == null)
			{
				friendCanvas.DOFade(1f, 0.3f);
				// From() tweens from 200 units above to the current local position.
				friendCanvas.transform.DOLocalMoveY(friendCanvas.transform.localPosition.y + 200f, 0.3f).From();
				return;
			}

			friendNameLabel.text = friendData.Name;

			// Alpha is reset to 0 so the fade always starts transparent. With From(), the card
			// rises from 200 units below its place with an overshooting ease.
			friendCanvas.alpha = 0;
			friendCanvas.DOFade(1f, 0.3f);

			friendCanvas.transform.DOLocalMoveY(friendCanvas.transform.localPosition.y - 200f, 0.3f)
									.From()
									.SetEase(Ease.OutBack);
		}
	}
}
