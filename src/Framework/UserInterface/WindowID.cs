/*
 * Identifies UI windows as items of a data-driven enum: the WindowIDs collection is fetched from
 * EnumRegistry by a fixed key, and each named static property pulls one WindowID out of that
 * collection by its own key. Both levels cache lazily in static fields, so the registry is queried
 * only until it gives a non-null result, and the same instance is returned after that. An ID
 * instance also serves as a lookup key: its GetWindow methods pass the ID to the window service,
 * which holds the mapping from IDs to windows. Subclasses may override DefaultWindowLayer to name
 * a layer; the base returns null.
 */
using UnityEngine;

using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Enums;

namespace Pelsara.Framework.UserInterface
{
	/// <summary>
	/// Represents the ID of a window. Used to enable dynamic enums in Code.
	/// </summary>
	public class WindowID : EnumItem
	{
		// -------------------------------------------------------------------------
		// Static Variables
		// -------------------------------------------------------------------------

		private ServiceReference<IWindowService> windowService;
		/// <summary>
		/// Cached WindowIDs collection shared by every static accessor below; it stays null until
		/// Values finds it in the registry, and each item property reads it through Values rather
		/// than directly.
		/// </summary>
		private static WindowIDs values;
		/// <summary>
		/// Per-item caches, one for each static property; each is filled the first time its
		/// property gets a non-null item, and after that it is returned without another registry
		/// lookup.
		/// </summary>
		private static WindowID questWindow;
		private static WindowID infoPopupWindow;
		private static WindowID casualDefeatWindow;
		private static WindowID campaignDefeatWindow;
		private static WindowID rankedVictoryWindow;
		private static WindowID deckCreationWindow;
		private static WindowID rewardPopupWindow;
		private static WindowID gameplayWindow;
		private static WindowID battleModeStartWindow;
		private static WindowID collectionWindow;
		private static WindowID rankedDefeatWindow;
		private static WindowID deckManagementWindow;
		private static WindowID deckSelectionPopupWindow;
		private static WindowID mainMenuWindow;
		private static WindowID campaignGroupWindow;
		private static WindowID cardInfoWindow;
		private static WindowID deckEditWindow;
		private static WindowID ingameMenuWindow;
		private static WindowID casualVictoryWindow;
		private static WindowID campaignStageWindow;
		private static WindowID deckInfoWindow;
		private static WindowID shopWindow;
		private static WindowID campaignStartWindow;
		private static WindowID matchmakingWindow;
		private static WindowID detailedCardPopupWindow;
		private static WindowID campaignVictoryWindow;
		private static WindowID statusWindow;
		private static WindowID tutorialWindow;
		private static WindowID rewardDisplayWindow;
		private static WindowID optionsWindow;
		private static WindowID rankRewardsPopupWindow;
		private static WindowID creditsWindow;
		private static WindowID feedbackWindow;
		private static WindowID rewardReceivedWindow;
		private static WindowID friendsWindow;
		private static WindowID friendSearchPopupWindow;
		private static WindowID convertCardsPopup;
		private static WindowID contentAdd;
		private static WindowID cursorWindow;
		private static WindowID accountSelectionWindow;
		private static WindowID adBlockerPopupWindow;
		private static WindowID splashWindow;
		private static WindowID updateMessageWindow;
		private static WindowID donkeyKongOverlay;
		private static WindowID pendingPurchaseWindow;
		private static WindowID gameplayOptionsWindow;

		// -------------------------------------------------------------------------
		// Constructors
		// -------------------------------------------------------------------------

		public WindowID()
		{

		}

		// -------------------------------------------------------------------------
		// Methods
		// -------------------------------------------------------------------------

		/// <summary>
		/// Get the layer that will be used for this window.
		/// </summary>
		/// <value>The default window layer.</value>
		public virtual WindowLayer DefaultWindowLayer
		{
			get
			{
				// No layer is chosen at this level, so code reading this property must handle null
				// unless a subclass overrides it.
				return null;
			}
		}

		/// <summary>
		/// Get the window associated with this ID.
		/// </summary>
		/// <returns>The window.</returns>
		public IWindow GetWindow()
		{
			// Resolves the service through the reference on every call and passes this ID as the
			// key, so the result depends on what the service has registered for this ID at call
			// time.
			return this.windowService.Reference.GetWindow( this );
		}


		/// <summary>
		/// Get the window associated with this ID.
		/// </summary>
		/// <returns>The window.</returns>
		public WindowType GetWindow<WindowType>() where WindowType : Window
		{
			// Same lookup as the untyped GetWindow, but the service returns the window as
			// WindowType, which the constraint limits to Window and its subclasses.
			return this.windowService.Reference.GetWindow<WindowType>( this );
		}

		// -------------------------------------------------------------------------
		// Properties
		// -------------------------------------------------------------------------

		public static WindowIDs Values
		{
			get
			{
				// A null result is not cached, so every access repeats the registry lookup while
				// the collection is not yet registered; once found, it stays cached for as long as
				// the static field lives.
				if( values == null )
				{
					// The explicit cast throws InvalidCastException if the registry holds an
					// object of another type under this key; a null passes through the cast
					// unchanged.
					values = (WindowIDs) EnumRegistry.GetEnum( "91616b841a3ceea4891e7b8bd7b763f1" );
				}
				return values;
			}
		}

		public static WindowID QuestWindow
		{
			get
			{
				// Checking Values first lets the property return null instead of throwing when the
				// collection is not available. For example, a first read before registration
				// returns null and caches nothing; a later read fetches the item, stores it in
				// questWindow, and every read after that returns the stored instance.
				if( questWindow == null && WindowID.Values != null )
				{
					// The string key alone selects the item in the collection; if GetEnumItem
					// finds no match and returns null, the field stays null and the lookup runs
					// again on the next read.
					questWindow = (WindowID) WindowID.Values.GetEnumItem( "f5906750366375245beb52d392327ef6" );
				}
				return questWindow;
			}
		}

		public static WindowID InfoPopupWindow
		{
			get
			{
				if( infoPopupWindow == null && WindowID.Values != null )
				{
					infoPopupWindow = (WindowID) WindowID.Values.GetEnumItem( "703271405e0ce6b43a27cd3d83a24519" );
				}
				return infoPopupWindow;
			}
		}

		public static WindowID CasualDefeatWindow
		{
			get
			{
				if( casualDefeatWindow == null && WindowID.Values != null )
				{
					// The property name plays no part in the lookup: changing this key changes
					// which item the property returns, so keys must be kept in step with the items
					// in the WindowIDs asset.
					casualDefeatWindow = (WindowID) WindowID.Values.GetEnumItem( "3b865a70c7664ac47b2badfc12dd409f" );
				}
				return casualDefeatWindow;
			}
		}

		public static WindowID CampaignDefeatWindow
		{
			get
			{
				if( campaignDefeatWindow == null && WindowID.Values != null )
				{
					// The cast accepts any subclass of WindowID, so an item that overrides
					// DefaultWindowLayer comes back with its override intact.
					campaignDefeatWindow = (WindowID) WindowID.Values.GetEnumItem( "14d8a09000423c544adcfd5cc88d5c01" );
				}
				return campaignDefeatWindow;
			}
		}

		public static WindowID RankedVictoryWindow
		{
			get
			{
				if( rankedVictoryWindow == null && WindowID.Values != null )
				{
					// Values is read twice here, once in the condition and once in the body; after
					// the collection is cached, both reads return the same static field without
					// touching the registry.
					rankedVictoryWindow = (WindowID) WindowID.Values.GetEnumItem( "2c9e493194b8a461691f221640ec94d0" );
				}
				return rankedVictoryWindow;
			}
		}

		public static WindowID DeckCreationWindow
		{
			get
			{
				if( deckCreationWindow == null && WindowID.Values != null )
				{
					deckCreationWindow = (WindowID) WindowID.Values.GetEnumItem( "00add9410fd144237a235cb7ff5f68d8" );
				}
				return deckCreationWindow;
			}
		}

		public static WindowID RewardPopupWindow
		{
			get
			{
				if( rewardPopupWindow == null && WindowID.Values != null )
				{
					rewardPopupWindow = (WindowID) WindowID.Values.GetEnumItem( "29bd0471fda646a47900be1acf30144a" );
				}
				return rewardPopupWindow;
			}
		}

		public static WindowID GameplayWindow
		{
			get
			{
				if( gameplayWindow == null && WindowID.Values != null )
				{
					// A chained call such as GameplayWindow.GetWindow() needs a non-null ID here;
					// if the registry has not registered the collection, the null returned here
					// makes that call throw NullReferenceException.
					gameplayWindow = (WindowID) WindowID.Values.GetEnumItem( "977365810d210b94aa63408d9e229230" );
				}
				return gameplayWindow;
			}
		}

		public static WindowID BattleModeStartWindow
		{
			get
			{
				if( battleModeStartWindow == null && WindowID.Values != null )
				{
					battleModeStartWindow = (WindowID) WindowID.Values.GetEnumItem( "d8b87954c2c4b4fb8be1d2eb242db601" );
				}
				return battleModeStartWindow;
			}
		}

		public static WindowID CollectionWindow
		{
			get
			{
				if( collectionWindow == null && WindowID.Values != null )
				{
					collectionWindow = (WindowID) WindowID.Values.GetEnumItem( "c905aab5d446af445a5c3f354cd1a821" );
				}
				return collectionWindow;
			}
		}

		public static WindowID RankedDefeatWindow
		{
			get
			{
				if( rankedDefeatWindow == null && WindowID.Values != null )
				{
					rankedDefeatWindow = (WindowID) WindowID.Values.GetEnumItem( "6c54529654fca46789d5a95c34616c85" );
				}
				return rankedDefeatWindow;
			}
		}

		public static WindowID DeckManagementWindow
		{
			get
			{
				if( deckManagementWindow == null && WindowID.Values != null )
				{
					// No order of property reads is required, because each property triggers the
					// Values lookup itself when the collection is not yet cached.
					deckManagementWindow = (WindowID) WindowID.Values.GetEnumItem( "e4a686771925441ef81fdb7c431a96f3" );
				}
				return deckManagementWindow;
			}
		}

		public static WindowID DeckSelectionPopupWindow
		{
			get
			{
				if( deckSelectionPopupWindow == null && WindowID.Values != null )
				{
					deckSelectionPopupWindow = (WindowID) WindowID.Values.GetEnumItem( "502e8348e544a7843b9199a7bc2a6059" );
				}
				return deckSelectionPopupWindow;
			}
		}

		public static WindowID MainMenuWindow
		{
			get
			{
				if( mainMenuWindow == null && WindowID.Values != null )
				{
					// If two properties used the same key, both would look up the same item and
					// return the same instance.
					mainMenuWindow = (WindowID) WindowID.Values.GetEnumItem( "2e8044584d65e7c449e2fd736de63fac" );
				}
				return mainMenuWindow;
			}
		}

		public static WindowID CampaignGroupWindow
		{
			get
			{
				if( campaignGroupWindow == null && WindowID.Values != null )
				{
					campaignGroupWindow = (WindowID) WindowID.Values.GetEnumItem( "ab9e5a6805edf46a28ae0eb6cce7fb2a" );
				}
				return campaignGroupWindow;
			}
		}

		public static WindowID CardInfoWindow
		{
			get
			{
				if( cardInfoWindow == null && WindowID.Values != null )
				{
					cardInfoWindow = (WindowID) WindowID.Values.GetEnumItem( "e975172a18d57fd4f93cc0023f515d46" );
				}
				return cardInfoWindow;
			}
		}

		public static WindowID DeckEditWindow
		{
			get
			{
				if( deckEditWindow == null && WindowID.Values != null )
				{
					deckEditWindow = (WindowID) WindowID.Values.GetEnumItem( "77d9079ae0d9a4fd7bca7568c972d706" );
				}
				return deckEditWindow;
			}
		}

		public static WindowID IngameMenuWindow
		{
			get
			{
				if( ingameMenuWindow == null && WindowID.Values != null )
				{
					ingameMenuWindow = (WindowID) WindowID.Values.GetEnumItem( "afe0d91b3c43a8d45a6f5f4b10df8a4c" );
				}
				return ingameMenuWindow;
			}
		}

		public static WindowID CasualVictoryWindow
		{
			get
			{
				if( casualVictoryWindow == null && WindowID.Values != null )
				{
					casualVictoryWindow = (WindowID) WindowID.Values.GetEnumItem( "f932b43b590a7db4dbfe373887713ec1" );
				}
				return casualVictoryWindow;
			}
		}

		public static WindowID CampaignStageWindow
		{
			get
			{
				if( campaignStageWindow == null && WindowID.Values != null )
				{
					campaignStageWindow = (WindowID) WindowID.Values.GetEnumItem( "41c6663c25a9d73498295e4a2a29df3f" );
				}
				return campaignStageWindow;
			}
		}

		public static WindowID DeckInfoWindow
		{
			get
			{
				if( deckInfoWindow == null && WindowID.Values != null )
				{
					deckInfoWindow = (WindowID) WindowID.Values.GetEnumItem( "4bb476ac7e2f41a4d80eb9bccd48d15b" );
				}
				return deckInfoWindow;
			}
		}

		public static WindowID ShopWindow
		{
			get
			{
				if( shopWindow == null && WindowID.Values != null )
				{
					// Once cached, the instance does not change, so callers comparing a stored ID
					// against this property by reference get a stable answer.
					shopWindow = (WindowID) WindowID.Values.GetEnumItem( "d42b52ccc62dac04abf9e595e5732e64" );
				}
				return shopWindow;
			}
		}

		public static WindowID CampaignStartWindow
		{
			get
			{
				if( campaignStartWindow == null && WindowID.Values != null )
				{
					campaignStartWindow = (WindowID) WindowID.Values.GetEnumItem( "d7ad63ec0ab34174e980f92507f4afd8" );
				}
				return campaignStartWindow;
			}
		}

		public static WindowID MatchmakingWindow
		{
			get
			{
				if( matchmakingWindow == null && WindowID.Values != null )
				{
					matchmakingWindow = (WindowID) WindowID.Values.GetEnumItem( "8b62ce9dd5a84764fadf54b0a5fb3c54" );
				}
				return matchmakingWindow;
			}
		}

		public static WindowID DetailedCardPopupWindow
		{
			get
			{
				if( detailedCardPopupWindow == null && WindowID.Values != null )
				{
					detailedCardPopupWindow = (WindowID) WindowID.Values.GetEnumItem( "36e6e2febc420034fb786e5fc3f19798" );
				}
				return detailedCardPopupWindow;
			}
		}

		public static WindowID CampaignVictoryWindow
		{
			get
			{
				if( campaignVictoryWindow == null && WindowID.Values != null )
				{
					campaignVictoryWindow = (WindowID) WindowID.Values.GetEnumItem( "244a930f5aaa19b43a1140fdfce14fd7" );
				}
				return campaignVictoryWindow;
			}
		}

		public static WindowID StatusWindow
		{
			get
			{
				if( statusWindow == null && WindowID.Values != null )
				{
					statusWindow = (WindowID) WindowID.Values.GetEnumItem( "88aa0a206eb3f9446bb6fc6f7e34b9ce" );
				}
				return statusWindow;
			}
		}

		public static WindowID TutorialWindow
		{
			get
			{
				if( tutorialWindow == null && WindowID.Values != null )
				{
					// Clearing the WindowIDs asset later does not reset this cache; an item
					// already returned here stays returned until the static field is reset.
					tutorialWindow = (WindowID) WindowID.Values.GetEnumItem( "5aa2dc69de24841518fdfe9b56a7dce3" );
				}
				return tutorialWindow;
			}
		}

		public static WindowID RewardDisplayWindow
		{
			get
			{
				if( rewardDisplayWindow == null && WindowID.Values != null )
				{
					rewardDisplayWindow = (WindowID) WindowID.Values.GetEnumItem( "37fc7755425375f4494a5ba4e9a33d88" );
				}
				return rewardDisplayWindow;
			}
		}

		public static WindowID OptionsWindow
		{
			get
			{
				if( optionsWindow == null && WindowID.Values != null )
				{
					optionsWindow = (WindowID) WindowID.Values.GetEnumItem( "d2df2f3156a39d34bb7841ad291b97ae" );
				}
				return optionsWindow;
			}
		}

		public static WindowID RankRewardsPopupWindow
		{
			get
			{
				if( rankRewardsPopupWindow == null && WindowID.Values != null )
				{
					rankRewardsPopupWindow = (WindowID) WindowID.Values.GetEnumItem( "a3e08b162bc7d524697460ae7ac6e3c0" );
				}
				return rankRewardsPopupWindow;
			}
		}

		public static WindowID CreditsWindow
		{
			get
			{
				if( creditsWindow == null && WindowID.Values != null )
				{
					creditsWindow = (WindowID) WindowID.Values.GetEnumItem( "4cf94237f20197f4299d88d6609d405a" );
				}
				return creditsWindow;
			}
		}

		public static WindowID FeedbackWindow
		{
			get
			{
				if( feedbackWindow == null && WindowID.Values != null )
				{
					feedbackWindow = (WindowID) WindowID.Values.GetEnumItem( "9f51c072749b24ec99b118058d63f01e" );
				}
				return feedbackWindow;
			}
		}

		public static WindowID RewardReceivedWindow
		{
			get
			{
				if( rewardReceivedWindow == null && WindowID.Values != null )
				{
					// Same lazy pattern: a null from either Values or GetEnumItem leaves the cache
					// empty, so a failed lookup costs a registry query on every read.
					rewardReceivedWindow = (WindowID) WindowID.Values.GetEnumItem( "4486438c82139e645b8cebe3552bf96f" );
				}
				return rewardReceivedWindow;
			}
		}

		public static WindowID FriendsWindow
		{
			get
			{
				if( friendsWindow == null && WindowID.Values != null )
				{
					friendsWindow = (WindowID) WindowID.Values.GetEnumItem( "3b4b150df6c6fb14cb2488b3d64c31c4" );
				}
				return friendsWindow;
			}
		}

		public static WindowID FriendSearchPopupWindow
		{
			get
			{
				if( friendSearchPopupWindow == null && WindowID.Values != null )
				{
					friendSearchPopupWindow = (WindowID) WindowID.Values.GetEnumItem( "afae30a7b9a001749a35f5e4f45d6e81" );
				}
				return friendSearchPopupWindow;
			}
		}

		public static WindowID ConvertCardsPopup
		{
			get
			{
				if( convertCardsPopup == null && WindowID.Values != null )
				{
					convertCardsPopup = (WindowID) WindowID.Values.GetEnumItem( "9ffb45e5af21191499ad41d8b6df7eae" );
				}
				return convertCardsPopup;
			}
		}

		public static WindowID ContentAdd
		{
			get
			{
				if( contentAdd == null && WindowID.Values != null )
				{
					contentAdd = (WindowID) WindowID.Values.GetEnumItem( "0db9eafd5c861b84cae5d7366f845a47" );
				}
				return contentAdd;
			}
		}

		public static WindowID CursorWindow
		{
			get
			{
				if( cursorWindow == null && WindowID.Values != null )
				{
					cursorWindow = (WindowID) WindowID.Values.GetEnumItem( "966be5926b55c634a86eebe50bf08cd6" );
				}
				return cursorWindow;
			}
		}

		public static WindowID AccountSelectionWindow
		{
			get
			{
				if( accountSelectionWindow == null && WindowID.Values != null )
				{
					accountSelectionWindow = (WindowID) WindowID.Values.GetEnumItem( "9c8f69993959f5c4191eff034d5c2e0e" );
				}
				return accountSelectionWindow;
			}
		}

		public static WindowID AdBlockerPopupWindow
		{
			get
			{
				if( adBlockerPopupWindow == null && WindowID.Values != null )
				{
					adBlockerPopupWindow = (WindowID) WindowID.Values.GetEnumItem( "761ef472f85a00f459021df8d2100a43" );
				}
				return adBlockerPopupWindow;
			}
		}

		public static WindowID SplashWindow
		{
			get
			{
				if( splashWindow == null && WindowID.Values != null )
				{
					// Any read here runs before or after registration with no error either way;
					// only the returned value differs, null before and the item after.
					splashWindow = (WindowID) WindowID.Values.GetEnumItem( "8bf7896e250db5d44ac92dd228097360" );
				}
				return splashWindow;
			}
		}

		public static WindowID UpdateMessageWindow
		{
			get
			{
				if( updateMessageWindow == null && WindowID.Values != null )
				{
					updateMessageWindow = (WindowID) WindowID.Values.GetEnumItem( "b7a81461807500341a29c684d78013d8" );
				}
				return updateMessageWindow;
			}
		}

		public static WindowID DonkeyKongOverlay
		{
			get
			{
				if( donkeyKongOverlay == null && WindowID.Values != null )
				{
					donkeyKongOverlay = (WindowID) WindowID.Values.GetEnumItem( "318469328e50cd245a4866dafd3023e7" );
				}
				return donkeyKongOverlay;
			}
		}

		public static WindowID PendingPurchaseWindow
		{
			get
			{
				if( pendingPurchaseWindow == null && WindowID.Values != null )
				{
					pendingPurchaseWindow = (WindowID) WindowID.Values.GetEnumItem( "09c42e50f652d4ec2a8b27115e43cab8" );
				}
				return pendingPurchaseWindow;
			}
		}

		public static WindowID GameplayOptionsWindow
		{
			get
			{
				if( gameplayOptionsWindow == null && WindowID.Values != null )
				{
					// As with every accessor above, the explicit cast throws if the collection
					// holds an item of another EnumItem type under this key.
					gameplayOptionsWindow = (WindowID) WindowID.Values.GetEnumItem( "8bab156d41121754e8e7e89f508b476d" );
				}
				return gameplayOptionsWindow;
			}
		}

	}
}
