/*
 * Tracks the card visuals drawn into the local player's hand during a game. On window
 * initialization it registers itself as a service, gives the hand, drag pointer and bin
 * controllers a back-reference to itself, and subscribes to game start and end. At game start it
 * listens for CardDrawn results owned by the local player. For each one it fetches persistent
 * small visuals, records them in activeCards, passes them to the hand, and finishes the result
 * 0.25 s later. At game end every tracked visual is removed and released back to VisualsManager.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Board;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.UI.Visualizers;
using System.Collections.Generic;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class PlayerCardVisualsController : MonoBehaviour, IOnWindowInitialized
	{
		[ SerializeField ]
		private BinController binController;
		[ SerializeField ]
		private HandVisualsController handVisualsController;
		[ SerializeField ]
		private CardDragPointer cardDragPointer;

		private ServiceReference<IGrid> grid = null;
		private ServiceReference<IGameService> gameService = null;
		private ServiceReference<VisualsManager> visualsManager = null;
		private ServiceReference<ICardCollectionManager> collectionManager = null;
		private ServiceReference<IWindowService> windowService = null;

		public BinController BinController
		{
			get { return binController; }
		}

		public HandVisualsController HandVisualsController
		{
			get { return handVisualsController; }
		}

		public CardDragPointer CardDragPointer
		{
			get { return cardDragPointer; }
		}

		/// <summary>
		/// Holds every visual fetched in OnCardDrawnResult so that game termination can release
		/// them all. RemoveCard keeps the list in step with what it releases.
		/// </summary>
		private List< CardVisuals > activeCards = new List< CardVisuals >();

		public void OnWindowInitialized( Window window )
		{
			Service< PlayerCardVisualsController >.Register( this, true );

			handVisualsController.Controller = this;
			cardDragPointer.Controller = this;
			binController.Controller = this;

			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
		}

		/// <summary>
		/// Unsubscribes so the game service does not call into a destroyed component.
		/// </summary>
		private void OnDestroy()
		{
			gameService.Reference.OnGameInitializedEvent -= OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent -= OnGameTerminated;
		}

		private void OnGameInitialized()
		{
			GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
			// The IsOwnedByMe filter limits this listener to cards drawn by the local player.
			resultQueue.AddResultListener< CardDrawn >( OnCardDrawnResult, IsOwnedByMe );
		}

		private void OnGameTerminated()
		{
			// Iterates backwards because RemoveCard shrinks activeCards, which keeps the remaining
			// indices valid.
			for( int i = activeCards.Count - 1; i >= 0; i-- )
			{
				RemoveCard( activeCards[ i ] );
			}
		}

		private bool IsOwnedByMe( ICardResult gameResult )
		{
			return gameResult.Owner == gameService.Reference.LocalPlayer;
		}

		/// <summary>
		/// Stops tracking the visual and hands it back to VisualsManager. The release call runs
		/// even if the visual was not in the list.
		/// </summary>
		public void RemoveCard( CardVisuals visuals )
		{
			activeCards.Remove( visuals );
			visualsManager.Reference.ReleaseCardVisuals( visuals );
		}

		private void OnCardDrawnResult( CardDrawn gameResult, System.Action finishResult )
		{
			CardVisuals visuals = visualsManager.Reference.GetPersistentCardVisuals( gameResult.Card, CardVisuals.Size.Small );
			activeCards.Add( visuals );
			handVisualsController.AddNewCardFromDeck( visuals );
			// The result's finish callback runs 0.25 s after the card is handed to the hand
			// controller.
			Routine.WaitForSeconds( 0.25f, finishResult );
		}
	}
}
