/*
 * Keeps a local map of friends, keyed by user ID, in step with friend events from
 * MultiplayerService, and sends friend requests, responses, removals and challenges back through
 * it. OnRegister wires six multiplayer listeners, a FRIENDS deeplink and the socket open event to
 * the private handlers, and each handler edits the map and raises FriendsListUpdated. The
 * friendUpdatesEnabled flag is set only through SetFriendUpdatesEnabled. It gates incoming
 * challenges and is re-sent to the server when the connection opens or a friend request is
 * accepted. Challenges in both directions are driven by one-shot listeners whose cancel actions
 * the popup buttons call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Mirage.Deeplink;
using Pelsara.Mirage.Client;
using Pelsara.Obbetro;
using Pelsara.Mirage.Multiplayer;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.UI.Windows;

namespace Pelsara.Mirage.Friends {
	public class FriendsService : IOnRegister {
		public event Action FriendsListUpdated;
		public  bool AreFriendUpdatesEnabled { get { return friendUpdatesEnabled; }}
		
		/// <summary>
		/// Builds a new list on every read, sorted with CompareFriends, so callers get a snapshot
		/// that later map changes don't reorder.
		/// </summary>
		public IEnumerable<IFriendData> Friends {
			get {
				var friendList = friends.Values.Cast<IFriendData>().ToList();
				friendList.Sort(CompareFriends);
				return friendList;
			}
		}
		
		/// <summary>
		/// Friend objects are owned here and updated in place by the list-status and status-update
		/// handlers. AddFriend replaces an entry with a fresh copy.
		/// </summary>
		private Dictionary<string, Friend> friends = new Dictionary<string, Friend>();
		
		private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
		private ServiceReference<DeeplinkService> deeplinkService = new ServiceReference<DeeplinkService>();
		private ServiceReference<UserDataService> userDataService = new ServiceReference<UserDataService>();
		private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
		private ServiceReference<IObbetroClient> socketClient = new ServiceReference<IObbetroClient>();
		private ServiceReference<ILocalizationService> localization = new ServiceReference<ILocalizationService>();
		private ServiceReference<GameDataService> gameData = new ServiceReference<GameDataService>();

		/// <summary>
		/// Read by OnFriendChallenge, OnConnectionOpened and OnFriendRequestResponse, and changed
		/// only by SetFriendUpdatesEnabled.
		/// </summary>
		private bool friendUpdatesEnabled = false;
		
		/// <summary>
		/// Friends who are both above Offline sort by name. Otherwise, with equal ListStatus, an
		/// Offline friend goes after a non-Offline one and ties fall back to name. With different
		/// ListStatus the larger enum value comes first. Example: for (offline, online) with the
		/// same ListStatus the result is 1, which puts the offline friend last.
		/// </summary>
		private int CompareFriends(IFriendData a, IFriendData b) {
			if (a.AvailabilityStatus > FriendAvaiabilityStatus.Offline && b.AvailabilityStatus > FriendAvaiabilityStatus.Offline) {
				return a.Name.CompareTo(b.Name);
			} else if (a.ListStatus == b.ListStatus) {
				if (a.AvailabilityStatus == FriendAvaiabilityStatus.Offline && b.AvailabilityStatus != FriendAvaiabilityStatus.Offline) {
					return 1;
				} else if (b.AvailabilityStatus == FriendAvaiabilityStatus.Offline && a.AvailabilityStatus != FriendAvaiabilityStatus.Offline) {
					return -1;
				}
				return a.Name.CompareTo(b.Name);
			} else {
				return a.ListStatus >= b.ListStatus ? -1 : 1;
			}
		}

		/// <summary>
		/// Subscribes each handler here, so the map only starts filling once this has run.
		/// </summary>
		void IOnRegister.OnRegister() {
			MultiplayerService service = multiplayerService.Reference;
			service.GetListener<FriendListStatusListener>().AddCallback(OnFriendListStatus);
			service.GetListener<FriendStatusUpdateListener>().AddCallback(OnFriendStatusUpdate);
			service.GetListener<FriendRequestListener>().AddCallback(OnFriendRequest);
			service.GetListener<FriendRequestResponseListener>().AddCallback(OnFriendRequestResponse);
			service.GetListener<FriendChallengeListener>().AddCallback(OnFriendChallenge);
			service.GetListener<FriendUnfriendedListener>().AddCallback(OnFriendUnfriended);

			deeplinkService.Reference.ListenTo(Activity.FRIENDS, OnFriendLink);

			socketClient.Reference.OnObbetroEvent(global::Obbetro.ObbetroEventType.OPEN, OnConnectionOpened);
		}

		public IEnumerable<IFriendData> GetOnlineFriends() {
			// A deferred, unsorted query over the live map. It is evaluated when enumerated, so it
			// reflects the map at that moment.
			return friends.Values.Where(f => f.AvailabilityStatus != FriendAvaiabilityStatus.Offline).Cast<IFriendData>();
		}

		private void OnFriendLink(DeeplinkService.IDeepLinkData linkData) {
			// The deeplink's Data is used as the target of a friend request.
			multiplayerService.Reference.SendFriendRequest(linkData.Data);
		}

		private void OnConnectionOpened(global::Obbetro.ObbetroEvent obbetroEvent) {
			// Re-sends the enabled state when the connection opens, so the server is asked for
			// updates again. Nothing is sent while updates are disabled.
			if (friendUpdatesEnabled) {
				SetFriendUpdatesEnabled(true);
			}
		}
		
		private void OnFriendListStatus(IFriendListData friendsListData) {
			var count = friendsListData.FriendData.Count;
			for (var i = 0; i < count; i++) {
				var receivedData = friendsListData.FriendData[i];
				Friend friend;
				// Merges rather than replaces. IDs missing from the received list stay in the map,
				// existing entries are overwritten field by field, and new IDs get a new Friend.
				if (!friends.TryGetValue(receivedData.UserId, out friend)) {
					friends[receivedData.UserId] = friend = new Friend();
				}
				friend.UserId = receivedData.UserId;
				friend.Name = receivedData.Name;
				friend.Level = receivedData.Level;
				friend.AvailabilityStatus = receivedData.AvailabilityStatus;
				friend.ListStatus = receivedData.ListStatus;
			}
			FriendsListUpdated.Dispatch ();
		}

		private void OnFriendStatusUpdate(IFriendUpdateData friendUpdateData) {
			Friend friend;
			// Updates for IDs not in the map are dropped without raising the event.
			if (!friends.TryGetValue(friendUpdateData.UserId, out friend)) {
				return;
			}
			friend.AvailabilityStatus = friendUpdateData.Status;
			FriendsListUpdated.Dispatch();
		}

		private void OnFriendRequest(IFriendData friendData) {
			AddFriend(friendData);
			FriendsListUpdated.Dispatch();
		}

		private void OnFriendUnfriended(string friendId) {
			friends.Remove(friendId);
			FriendsListUpdated.Dispatch();
		}

		private void OnFriendChallenge(IFriendChallengeData challengeData) {
			// A challenge whose FriendUid is the local user's ID is skipped. ChallengeFriend's own
			// one-shot listener handles that case.
			if (challengeData.FriendUid == userDataService.Reference.UserData.UserID) {
				return; // it's our own!
			}
			// Incoming challenges are ignored while friend updates are disabled.
			if (!friendUpdatesEnabled) {
				return;
			}
			// Assigned through the out parameter of ListenOnce below, before the popup can appear,
			// so both button callbacks can call it.
			Action cancelChallengeResponseListener = null;
			//on accept
			Action onAccept = () => {
				cancelChallengeResponseListener(); //the challenge request has been accepted so cancel the response listener
				//set the game mode
				gameData.Reference.GameType = GameType.Challenge;
				// Waits for the next match start and then launches the game. If that wait fails,
				// the status window is hidden.
				multiplayerService.Reference.ListenOnce<MatchStartListener, MatchStartData> ().Then (matchStartData => {
					gameService.Reference.StartGame(matchStartData);
				}).Catch(exc => {
					StatusWindow.Hide ();
				});
				multiplayerService.Reference.RespondToChallenge(challengeData.Token, true);
				var promise = new Promises.Promise ();
				StatusWindow.Show (promise, true);
			};
			//on cancel
			Action onCancel = () => {
				cancelChallengeResponseListener(); //the challenge request has been rejected so cancel the response listener
				multiplayerService.Reference.RespondToChallenge(challengeData.Token, false);
				InfoPopupWindow.Hide();
			};
			// challenge response listener
			multiplayerService.Reference.ListenOnce<ChallengeResponseListener, IChallengeResponseData>(out cancelChallengeResponseListener).Then(challengeResponseData => {
				//challenge has been cancelled
				InfoPopupWindow.ShowConfirmOrClose(string.Empty, string.Format(localization.Reference.GetString("friends_challenge_rejected"), friends[challengeData.FriendUid].Name));
			});
			//show window
			var modeKey = string.Format("friends_challenge_mode_{0}_message", challengeData.Mode);
			// The key is built from the challenge mode; for example, mode duel gives
			// friends_challenge_mode_duel_message.
			var modeString = localization.Reference.GetString(modeKey);
			// The friend's name is inserted only when the localized text has a {0} placeholder.
			if (modeString.Contains("{0}")) {
				modeString = string.Format(modeString, friends[challengeData.FriendUid].Name);
			}
			// Both buttons cancel the response listener first, so a later response won't show the
			// rejection popup after the user has chosen.
			InfoPopupWindow.Show(string.Empty, modeString, new UI.Widgets.Buttons.ButtonData("generic_accept", callback: onAccept), new UI.Widgets.Buttons.ButtonData("generic_cancel", callback: onCancel));
		}

		public void ChallengeFriend(IFriendData friend, string gameMode) {
			// Attached before the request is sent at the end of this method, so the reply carrying
			// the challenge token is awaited from the start. The same listener type also feeds
			// OnFriendChallenge, which returns early when FriendUid is the local user.
			multiplayerService.Reference.ListenOnce<FriendChallengeListener, IFriendChallengeData>().Then(challengeData => {
				// Each of the two listeners below cancels the other when it fires, and onCancel
				// cancels both, so only one outcome reaches the UI.
				Action cancelMatchStartListener = null;
				Action cancelChallengeResponseListener = null;
				Action onCancel = null;
				//match start listener
				multiplayerService.Reference.ListenOnce<MatchStartListener, MatchStartData>(out cancelMatchStartListener).Then(matchStartData => {
					//match will start, we can hide the window now
					cancelChallengeResponseListener();
					InfoPopupWindow.Hide();
					gameService.Reference.StartGame(matchStartData);
				});
				//challenge response listener
				multiplayerService.Reference.ListenOnce<ChallengeResponseListener, IChallengeResponseData>(out cancelChallengeResponseListener).Then(challengeResponseData => {
					//challenge has been cancelled
					cancelMatchStartListener();
					InfoPopupWindow.ShowConfirmOrClose(string.Empty, string.Format(localization.Reference.GetString("friends_challenge_rejected"), friend.Name));
				});
				//cancel callback
				onCancel = () => {
					cancelMatchStartListener();
					cancelChallengeResponseListener();
					// The token comes from the server's challenge reply, so this cancel button
					// exists only after that reply has arrived.
					multiplayerService.Reference.CancelChallenge(challengeData.Token);
				};
				//show window
				InfoPopupWindow.Show(string.Empty, string.Format(localization.Reference.GetString("friends_challenge_sent"), friend.Name), new UI.Widgets.Buttons.ButtonData("generic_cancel", callback: onCancel));
			});
			multiplayerService.Reference.ChallengeFriend(friend.UserId, gameMode);
		}
		
		private void OnFriendRequestResponse(string friendId, bool accepted, IFriendData friendData) {
			// A declined request drops the entry. An accepted one stores the friend and re-sends
			// the enabled flag when updates are on.
			if (!accepted) {
				friends.Remove(friendId);
			} else {
				AddFriend(friendData);
				if (friendUpdatesEnabled) {
					SetFriendUpdatesEnabled(true);
				}
			}
			FriendsListUpdated.Dispatch();
		}

		public void AddFriend(IFriendData friendData) {
			// Replaces any existing entry for the ID with a fresh copy, so the caller's object is
			// not kept.
			friends[friendData.UserId] = new Friend {
				UserId = friendData.UserId,
				Name = friendData.Name,
				Level = friendData.Level,
				AvailabilityStatus = friendData.AvailabilityStatus,
				ListStatus = friendData.ListStatus
			};
			FriendsListUpdated.Dispatch();
		}

		public void UnfriendFriend(string friendId) {
			// The server is told first, then the local entry is removed. Dictionary.Remove on an
			// unknown ID does nothing.
			multiplayerService.Reference.SendFriendUnfriend(friendId);
			friends.Remove(friendId);
			FriendsListUpdated.Dispatch();
		}

		public void CancelFriendRequest(string friendId) {
			multiplayerService.Reference.SendFriendRequestCancel(friendId);
			friends.Remove(friendId);
			FriendsListUpdated.Dispatch();
		}

		public void RespondToRequest(string friendId, bool accept) {
			multiplayerService.Reference.SendFriendRequestResponse(friendId, accept);
			// Only a decline changes local state here. An accepted request leaves the map
			// untouched.
			if (!accept) {
				friends.Remove(friendId);
				FriendsListUpdated.Dispatch();
			}
		}

		public void SetFriendUpdatesEnabled (bool enabled) {
			// Stores the flag and sends it to the server in the same call.
			friendUpdatesEnabled = enabled;
			multiplayerService.Reference.SendReceiveFriendUpdates(enabled);
		}
	}
}
