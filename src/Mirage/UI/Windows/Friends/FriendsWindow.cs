/*
 * Window that lists friends, with toggles for the list and add-friend panels, a remove mode,
 * sharing and closing. Each show resubscribes Display to the friends service's update event and
 * shows the player's id. It then selects the add panel when there are no friends, otherwise the
 * list. Display rebuilds the visualizers from the service's friends and applies the current remove
 * mode, which the remove toggle also pushes onto the existing visualizers.
 */
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Friends;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Sharing;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Friends
{
	public class FriendsWindow : Window, IOnWindowInitialized, IOnWindowShow, IOnBackButtonPressed
	{

		private ServiceReference<MultiplayerService> multiplayerService;
		private ServiceReference<UserDataService> userdataService;
		private ServiceReference<FriendsService> friendsService;
		private ServiceReference<ILocalizationService> localization;
		protected ServiceReference<IWindowService> windowManager;

		[SerializeField] private Widgets.Buttons.TextButtonSubPrefab closeButton;
		[SerializeField] private FriendVisualizer friendsVisualizer;
		[SerializeField] private LayoutGroup friendsLayoutGroup;
		[SerializeField] private GameObject mainContent;
		[SerializeField] private GameObject addContent;
		[SerializeField] private Toggle mainContentButton;
		[SerializeField] private Toggle addFriendButton;
		[SerializeField] private Toggle removeButton;
		[SerializeField] private Button shareButton;
		[SerializeField] private TMP_Text playerId;

		private System.Collections.Generic.List<FriendVisualizer> friendVisualizers;

		private bool removeToggle;

		public void OnWindowInitialized(Window window)
		{
			closeButton.Instance.Button.onClick.AddListener(OnClickClose);
			mainContentButton.onValueChanged.AddListener(OnMainContentToggle);
			addFriendButton.onValueChanged.AddListener(OnAddFriendToggle);
			removeButton.onValueChanged.AddListener(OnRemoveToggle);

			if (shareButton != null)
			{
				shareButton.onClick.AddListener(OnShareClick);
			}
		}

		/// <summary>
		/// The value is ignored, so any change of this toggle shows the main content; the same
		/// holds for the add toggle below.
		/// </summary>
		private void OnMainContentToggle(bool toggle)
		{
			ShowMainContent();
		}

		private void OnAddFriendToggle(bool toggle)
		{
			ShowAddContent();
		}

		public void OnWindowShow()
		{
			// Removing first keeps repeated shows from attaching Display more than once.
			friendsService.Reference.FriendsListUpdated -= Display;
			friendsService.Reference.FriendsListUpdated += Display;

			playerId.text = userdataService.Reference.UserData.UserID;

			// Setting isOn fires the toggle's onValueChanged listener from OnWindowInitialized
			// when the value changes, which switches the visible panel.
			if (friendsService.Reference.Friends.Count() == 0)
			{
				addFriendButton.isOn = true;
			}
			else
			{
				mainContentButton.isOn = true;
			}

			Display();
		}

		private void Display()
		{
			// Get all the friend data from the friends service and update our visualizers.
			friendVisualizers = friendsLayoutGroup.Update<IFriendData, FriendVisualizer>(friendsService.Reference.Friends.ToList(), friendsVisualizer.gameObject, null, null, true);
			for (int i = 0; i < friendVisualizers.Count; i++)
			{
				FriendVisualizer visualizer = friendVisualizers[i];
				visualizer.SetRemoveFunctionality(removeToggle);
			}
		}

		private void ShowMainContent()
		{
			addContent.SetActive(false);
			mainContent.SetActive(true);
		}

		private void ShowAddContent()
		{
			addContent.SetActive(true);
			mainContent.SetActive(false);
		}

		/// <summary>
		/// Turning remove mode off only updates the visualizers; turning it on also switches to the
		/// list.
		/// </summary>
		private void OnRemoveToggle(bool toggle)
		{
			removeToggle = toggle;
			UpdateRemoveToggle();

			if (!toggle)
			{
				return;
			}

			// If the remove toggle is activated, show the main content so we can see which friends to remove.
			ShowMainContent();
		}

		private void UpdateRemoveToggle()
		{
			// friendVisualizers is assigned only in Display, so this needs Display to have run
			// first, as OnWindowShow does.
			for (int i = 0; i < friendVisualizers.Count; i++)
			{
				friendVisualizers[i].SetRemoveFunctionality(removeToggle);
			}
		}

		private void OnClickClose()
		{
			IWindowService windowManager = Service<IWindowService>.Instance;
			// Leaving this window opens the main menu through the window service.
			windowManager.Open(windowManager.GetWindow<MainMenu.MainMenuWindow>());
		}

		private void OnShareClick()
		{
			// The localized template receives the user id in its {0} placeholder.
			string shareMessage = string.Format(localization.Reference.GetString("friends_id_shareid"), userdataService.Reference.UserData.UserID);
			SharePlugin.Instance.Share(shareMessage, "User ID");
		}

		public void OnBackButtonPressed()
		{
			// Reuses the close button's click listeners, so back behaves exactly like tapping
			// close.
			closeButton.Instance.Button.onClick.Invoke();
		}
	}
}
