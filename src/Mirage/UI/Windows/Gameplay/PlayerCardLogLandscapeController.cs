/*
 * Card log for the landscape layout, using the same pooling scheme: logLength + 1 CardIconVisuals
 * built when the window initializes, recycled oldest first once logLength are shown. At each game
 * start, the log and its button are placed through their AnimateOnOffScreen components according
 * to the saved CardLogEnabled option. The CardPlayed listener is added only after that placement,
 * and is skipped in the single-player tutorial group. Each new entry becomes the first sibling,
 * and then the background is moved in front of it in sibling order. EnableCardLog and
 * DisableCardLog only store the option.
 */
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Campaign;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class PlayerCardLogLandscapeController : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField]
		private CardIconVisuals logPrefab;
		[SerializeField]
		private Button onButton;
        [SerializeField]
        private Transform background;

        [SerializeField]
		private int logLength = 5;
		
		private ServiceReference<IWindowService> windowManagerReference = ServiceLocator.GetReference<IWindowService>();
        private ServiceReference<IGameService> gameService = ServiceLocator.GetReference<IGameService>();
        private ServiceReference<CampaignService> campaignService = ServiceLocator.GetReference<CampaignService>();

        /// <summary>
        /// visuals is the free pool; cardIconVisualsList holds the shown items with the oldest at
        /// index 0.
        /// </summary>
        private List<CardIconVisuals> visuals;
		private List<CardIconVisuals> cardIconVisualsList;
		
		private GameResultQueue gameResultQueue
		{
			get
			{
				return gameService.Reference.GameResultQueue;
			}
		}
		
		private WindowManager windowManager
		{
			get
			{
				return windowManagerReference.Reference as WindowManager;
			}
		}
		
		private bool showing = true;

	    private void OnGameInitialized()
        {
            // The tutorial hides both the log and its button and returns before any listener is
            // added.
            if (gameService.Reference.IsSinglePlayer && campaignService.Reference.SelectedGroup.Id == "tutorial")
            {
                gameObject.SetActive(false);
                onButton.gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);
                onButton.gameObject.SetActive(true);
            }

            // Unlike the other log, this defaults to false, so with no saved value the log starts
            // off screen and the on-button on screen.
            if (Data.DataStorage<Windows.Options.OptionsDataKey>.GetData(Windows.Options.OptionsDataKey.CardLogEnabled, false))
            {
                // The log and its button are placed to match the setting.
                gameObject.GetComponent<AnimateOnOffScreen>().AnimateToOnScreen(true);
                onButton.GetComponent<AnimateOnOffScreen>().AnimateToOffScreen(true);
            }
            else
            {
                gameObject.GetComponent<AnimateOnOffScreen>().AnimateToOffScreen(true);
                onButton.GetComponent<AnimateOnOffScreen>().AnimateToOnScreen(true);
            }


            // The listener is added on every game start that is not the tutorial.
            gameResultQueue.AddResultListener<CardPlayed>(OnCardPlayed);
        }
		
	    private void OnCardPlayed(CardPlayed gameResult)
		{
			RecycleLastItem();
			
			CardIconVisuals logItem = visuals[0];
			visuals.RemoveAt(0);
			
			logItem.transform.SetAsFirstSibling();
			logItem.Initialize(gameResult);
			logItem.Display();
		    // Moving the background to the first sibling after the new item keeps it at index 0,
		    // so UI drawing renders it behind every entry.
		    background.SetAsFirstSibling();

            // Appended after display, so index 0 stays the oldest entry for RecycleLastItem.
            cardIconVisualsList.Add(logItem);
		}
		
		private void RecycleLastItem()
		{
			// Recycles only when exactly logLength entries are shown.
			if(cardIconVisualsList.Count != logLength)
				return;
			
			CardIconVisuals item = cardIconVisualsList[0];
			cardIconVisualsList.RemoveAt(0);
			item.Reset();
			visuals.Add(item);
		}
		
		private void OnGameTerminated()
		{
			for(int index = 0; index < cardIconVisualsList.Count; index++)
			{
				cardIconVisualsList[index].Reset();
				visuals.Add(cardIconVisualsList[index]);
			}
			
			cardIconVisualsList.Clear();
		}

	    public virtual void OnWindowInitialized(Window window)
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;

            visuals = new List<CardIconVisuals>();
			cardIconVisualsList = new List<CardIconVisuals>();
			// Creates logLength + 1 items, which is 6 with the default of 5, all inactive and
			// parented under this transform.
			for(int index = 0; index < logLength + 1; index++)
			{
				CardIconVisuals logItem = Instantiate(logPrefab);
				logItem.gameObject.SetActive(false);
				logItem.transform.SetParent(transform, false);
				logItem.Create();
				visuals.Add(logItem);
			}
		}

        /// <summary>
        /// Only stores the option; this class reads it back in OnGameInitialized to place the log
        /// at the next game start.
        /// </summary>
        public void EnableCardLog()
		{
            Data.DataStorage<Windows.Options.OptionsDataKey>.SetData(Windows.Options.OptionsDataKey.CardLogEnabled, true);
        }

	    public void DisableCardLog()
		{
			Data.DataStorage<Windows.Options.OptionsDataKey>.SetData(Windows.Options.OptionsDataKey.CardLogEnabled, false);
        }
    }
}
