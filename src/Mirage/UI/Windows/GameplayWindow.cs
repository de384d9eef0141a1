/*
 * Runs the main in-game HUD window. Initialization wires up the concede button to show a
 * confirmation popup and then forfeit, wires the options button to open the options window,
 * reopens this window whenever GameplayState is entered, and subscribes to game start. Each new
 * game keeps the screen awake, disables concede, hides the HUD by setting alpha to 0, and listens
 * for start, resume and end results. Start or resume fades the HUD in and only then finishes the
 * result and enables the buttons. Game end closes both windows. The back button acts as concede
 * only while concede is clickable.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.Configs.Cards;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.StateMachine.Game;
using Pelsara.Mirage.UI.Widgets.Buttons;
using Promises;
using System;
using UnityEngine;

namespace Pelsara.Mirage.UI.Windows
{
	public class GameplayWindow : Window, IOnWindowInitialized, IOnBackButtonPressed
	{
		[ SerializeField ]
		private CanvasGroup canvasGroup;
		[ SerializeField ]
		private TextButtonSubPrefab concedeButton;
		[ SerializeField ]
		private TextButtonSubPrefab optionsButton;

		private ServiceReference< GameStateMachine > gameStateMachine = null;
		private ServiceReference< IGameService > gameService = null;
		private ServiceReference< ILocalizationService > localization = null;

		public void OnWindowInitialized( Window window )
		{
			concedeButton.Instance.Button.onClick.AddListener( () =>
			{
				// Confirming passes the forfeit promise to StatusWindow and disables concede so it
				// cannot be sent twice.
				InfoPopupWindow.ShowButtonOrClose( "Concede", localization.Reference.GetString( "gameplay_concedequestion" ), new ButtonData( "gameplay_concede", callback: () =>
				{
					StatusWindow.Show( gameService.Reference.ForfeitGame() );
					concedeButton.Instance.Button.interactable = false;
				} ) );
			} );

			optionsButton.Instance.Button.onClick.AddListener( () =>
			{
				windowService.Reference.Open( WindowID.GameplayOptionsWindow );
			} );

			gameStateMachine.Reference.GetState< GameplayState >().OnEnterEvent += () =>
			{
				windowService.Reference.Open( WindowID.GameplayWindow );
			};

			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
		}

		private void OnGameInitialized()
		{
			// Stops the device screen from sleeping while the game runs.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;

			concedeButton.Instance.Button.interactable = false;

			GameResultQueue resultQueue = gameService.Reference.GameResultQueue;
			resultQueue.AddResultListener< GameStarted >( OnGameStarted );
			// Resuming uses the same handler as starting, since both only reveal the HUD.
			resultQueue.AddResultListener< GameResumed >( OnGameStarted );
			resultQueue.AddResultListener< GameEnded >( OnGameEnded );

			canvasGroup.alpha = 0;
		}

		/// <summary>
		/// Timeline: wait 3.2 s, fade to full over 0.5 s, and at 3.7 s finish the result and make
		/// both buttons clickable.
		/// </summary>
		private void OnGameStarted( GameResult gameResult, System.Action finishResult )
		{
			Sequence sequence = DOTween.Sequence();
			sequence.AppendInterval( 3.2f );
			sequence.Append( canvasGroup.DOFade( 1, 0.5f ) );
			sequence.Play().OnComplete(() =>
			{
				finishResult();
				concedeButton.Instance.Button.interactable = true;
				optionsButton.Instance.Button.interactable = true;
			});
		}

		private void OnGameEnded( GameEnded gameResult )
		{
			// The options window is closed as well so it does not stay open after this window
			// closes.
			windowService.Reference.Close( WindowID.GameplayOptionsWindow );
			Close();
		}

		public void OnBackButtonPressed()
		{
			// Concede is clickable only after the start fade and before a forfeit, so outside that
			// span the back button does nothing.
			if( concedeButton.Instance.Button.interactable == true )
				concedeButton.Instance.Button.onClick.Invoke();
		}
	}
}
