/*
 * Base class for HUD elements bound to one player, chosen by the PlayerType set in the Inspector.
 * It subscribes to game start and end when the window initializes, resolves the Player on start
 * and clears it on termination. Subclasses override these hooks, calling base first, and can pass
 * the predicates below as result-queue filters.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Players;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Client.Board;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public abstract class PlayerDisplayController : MonoBehaviour, IOnWindowInitialized
	{
		[ SerializeField ]
		private PlayerType playerType;

		/// <summary>
		/// Null outside a game, and subclass display code reads it after base.OnGameInitialized has
		/// set it.
		/// </summary>
		protected Player player = null;

		protected ServiceReference< IGameService > gameServiceReference = null;

		public virtual void OnWindowInitialized( Window window )
		{
			gameServiceReference.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameServiceReference.Reference.OnGameTerminatedEvent += OnGameTerminated;
		}

		protected virtual void OnGameInitialized()
		{
			player = gameServiceReference.Reference.GetPlayer( playerType );
		}

		protected virtual void OnGameTerminated()
		{
			player = null;
		}

		protected bool IsOwnerMe( ICardResult gameResult )
		{
			return gameResult.Owner == player;
		}

		protected bool IsPlayerMe( IPlayerResult gameResult )
		{
			return gameResult.Player == player;
		}

		protected bool IsPlayerNotMe( IPlayerResult gameResult )
		{
			return gameResult.Player != player;
		}

		/// <summary>
		/// Looked up on every access, so it always returns the queue of the current game service.
		/// </summary>
		protected GameResultQueue resultQueue
		{
			get { return gameServiceReference.Reference.GameResultQueue; }
		}
	}
}
