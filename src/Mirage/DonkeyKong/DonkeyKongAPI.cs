/*
 * Implements the services and mobile interfaces with local data, behind a singleton that GetAPI
 * creates on first use. The signed-in user is a single string kept in PlayerPrefs, so it survives
 * restarts. Login and Logout replace it and then raise the auth-changed event on
 * DonkeyKongManager. An empty user counts as a guest, who gets id 0 and fixed guest token and name
 * strings. The mobile part reports its button as hidden and returns an empty open URL, and every
 * OpenKongregateWindow overload ends by showing the overlay.
 */
using UnityEngine;
using Pelsara.Mirage.UI.Windows;

namespace Pelsara.Mirage.DonkeyKong
{
	public class DonkeyKongAPI
	{
		private static DonkeyKongAPI instance;
		private DonkeyKongServices services;
		private DonkeyKongMobile mobile;
		
		private DonkeyKongAPI()
		{
			this.services = new DonkeyKongServices();
			this.mobile = new DonkeyKongMobile();
		}

		public static DonkeyKongAPI GetAPI()
		{
			instance = instance ?? new DonkeyKongAPI();
			return instance;
		}

        public Kongregate.IServices Services
		{
			get
			{
				return services;
			}
		}

        public Kongregate.IMobile Mobile
		{
			get
			{
				return mobile;
			}
		}

		public void Login(string user)
		{
			this.services.SetUser(user);
			DonkeyKongManager.DispatchGameAuthChangedEvent();
		}

		public void Logout()
		{
			// An empty string rather than null marks the guest state, which IsGuest checks.
			this.services.SetUser(string.Empty);
			DonkeyKongManager.DispatchGameAuthChangedEvent();
		}

        private class DonkeyKongServices : Kongregate.IServices
		{
            const string USER_KEY = "DONKEY_KONG_SERVICE_USER";
			private string user;
			private long userId;

			/// <summary>
			/// Reloads the saved user, which is empty when none is saved, and passes it through
			/// SetUser so that userId is recomputed.
			/// </summary>
			public DonkeyKongServices() {
				this.user = PlayerPrefs.GetString(USER_KEY, string.Empty);
				this.SetUser(user);
			}

			public void SetUser(string user)
			{
				this.user = user;
				// The id is the string's hash code, so a null user would throw here; GetUserId
				// returns 0 instead of this hash for guests.
				this.userId = user.GetHashCode();
				PlayerPrefs.SetString(USER_KEY, user);
			}

			public bool IsGuest()
			{
				return string.IsNullOrEmpty(this.user);
			}
			
            public long GetUserId()
			{
				if (this.IsGuest()) return 0;
				return this.userId;
			}
			
            public string GetGameAuthToken()
			{
				if (this.IsGuest()) return "GUEST_USER_TOKEN";
				return this.user;
			}
			
            public string GetUsername()
			{
				if (this.IsGuest()) return "GUEST_USER_NAME";
				return this.user;
			}
			
			public int GetNotificationCount()
			{
				return 0;
			}
			
			public bool HasKongPlus()
			{
				return false;
			}

			public bool HasUnreadGuildMessages()
			{
				return false;
			}
			
			
			public void SetCharacterToken(string characterToken)
			{
				
			}
		}

        private class DonkeyKongMobile : Kongregate.IMobile
		{
			public DonkeyKongMobile()
			{
			}

			public void OpenKongregateWindow()
			{
				this.OpenKongregateWindow("default");
			}
			
			public void OpenKongregateWindow(string target)
			{
				this.OpenKongregateWindow(target, "default");
			}
			
			public void OpenKongregateWindow(string target, string id)
			{
				DonkeyKongOverlay.Show();
			}
			
			public Rect ButtonGetRect()
			{
				return new Rect();
			}		

			public Texture2D ButtonGetTexture()
			{
				return null;
			}

			public void ButtonHide()
			{
				
			}

			public bool ButtonIsHidden()
			{
				return true;
			}
			
			public bool ButtonIsNativeRendering()
			{
				return false;
			}
			
			public void ButtonSetNativeRendering(bool nativeRendering)
			{
			}

			public void ButtonSetSize(int size)
			{
			}
			
			public void ButtonSetX(int x)
			{
			}
			
			public void ButtonSetY(int y)
			{
			}

			public void ButtonShow()
			{
				
			}
			
			public void CloseKongregateWindow()
			{
				
			}
			
			public string GetOpenURL()
			{
				return string.Empty;
			}
			
			public void TrackPurchase(string productID, int quantity)
			{
				
			}
		}
	}
}
