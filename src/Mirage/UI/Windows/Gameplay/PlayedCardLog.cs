/*
 * Rolling list of recently played cards, drawn from a pool of CardIconVisuals built once when the
 * window initializes. Each CardPlayed result takes an item from the free pool and shows it as the
 * first sibling, and once logLength items are shown, the oldest is reset and returned to the pool
 * first. The on and off buttons slide the log and the on-button sideways by 400 units and save the
 * CardLogEnabled option. That option sets the starting placement at each game start. In the
 * single-player tutorial group, the log and its button are hidden and no listener is added.
 */
using System.Collections.Generic;
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Results;
using Pelsara.Mirage.UI.Visualizers;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
	public class PlayedCardLog : MonoBehaviour, IOnWindowInitialized
	{
		[SerializeField]
		private CardIconVisuals logPrefab;
		
		[SerializeField]
		private int logLength = 5;
		
		private ServiceReference<IGameService> gameService = ServiceLocator.GetReference<IGameService>();
		private ServiceReference<Mirage.Campaign.CampaignService> campaignService = ServiceLocator.GetReference<Mirage.Campaign.CampaignService>();
		
		private GameResultQueue resultQueue
		{
			get
			{
				return gameService.Reference.GameResultQueue;
			}
		}
		
		[SerializeField]
		private Button onButton;
		[SerializeField]
		private Button offButton;
		
		/// <summary>
		/// visuals is the free pool; activeVisuals holds the shown items with the oldest at index
		/// 0.
		/// </summary>
		private List<CardIconVisuals> visuals;
		private List<CardIconVisuals> activeVisuals;
		
		private ServiceReference<IWindowService> windowManagerReference = ServiceLocator.GetReference<IWindowService>();
		private WindowManager windowManager
		{
			get
			{
				return windowManagerReference.Reference as WindowManager;
			}
		}
		
		private Vector3 inPos;
		private Vector3 onButtonInPos;
		
		private Vector3 outPos;
		private Vector3 onButtonOutPos;
		
		private bool showing = true;
		
		public virtual void OnWindowInitialized(Window window)
		{
			gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
			gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
			
			onButton.onClick.AddListener(AnimateIn);
			offButton.onClick.AddListener(AnimateOut);
			
			// Landscape shifts by +400 and any other orientation by -400; for example, an inPos x
			// of 0 in landscape gives an outPos x of 400.
			float shift = windowManagerReference.Reference.GetOrientationID() == OrientationID.Landscape ? 400 : -400;
			inPos = transform.localPosition;
			outPos = inPos + Vector3.right * shift;
			
			onButtonInPos = onButton.transform.localPosition;
			onButtonOutPos = onButtonInPos + Vector3.right * shift;
			
			visuals = new List<CardIconVisuals>();
			activeVisuals = new List<CardIconVisuals>();
			// Creates logLength + 1 items, which is 6 with the default of 5, all inactive until a
			// card is logged.
			for(int index = 0; index < logLength + 1; index++)
			{
				CardIconVisuals logItem = Instantiate<CardIconVisuals>(logPrefab);
				logItem.gameObject.SetActive(false);
				logItem.transform.SetParent(transform, false);
				logItem.Create();
				visuals.Add(logItem);
			}
		}
		
		private void OnGameInitialized()
		{
			// Returns before adding the CardPlayed listener, so the tutorial never logs entries.
			if(gameService.Reference.IsSinglePlayer && campaignService.Reference.SelectedGroup.Id == "tutorial")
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
			
			resultQueue.AddResultListener<CardPlayed>(OnCardPlayed);
			
			// With no saved value, this defaults to true: the log sits in place and the on-button
			// is moved out of view.
			if(Data.DataStorage<Windows.Options.OptionsDataKey>.GetData(Windows.Options.OptionsDataKey.CardLogEnabled, true))
			{
				onButton.transform.localPosition = onButtonOutPos;
				transform.localPosition = inPos;
			}
			else
			{
				onButton.transform.localPosition = onButtonInPos;
				transform.localPosition = outPos;
			}
		}
		
		private void AnimateIn()
		{
			// The choice is saved before animating, so the next game start uses the same
			// placement.
			Data.DataStorage<Windows.Options.OptionsDataKey>.SetData(Windows.Options.OptionsDataKey.CardLogEnabled, true);
			
			transform.DOLocalMove(inPos, 0.4f);
			onButton.transform.DOLocalMove(onButtonOutPos, 0.4f);
		}
		
		private void AnimateOut()
		{
			Data.DataStorage<Windows.Options.OptionsDataKey>.SetData(Windows.Options.OptionsDataKey.CardLogEnabled, false);
			
			transform.DOLocalMove(outPos, 0.4f);
			onButton.transform.DOLocalMove(onButtonInPos, 0.4f);
		}
		
		private void OnCardPlayed(CardPlayed gameResult)
		{
			RecycleLastItem();
			
			// Takes the first free item from the pool; RecycleLastItem has already returned one if
			// the log was full.
			CardIconVisuals logItem = visuals[0];
			visuals.RemoveAt(0);
			activeVisuals.Add(logItem);
			
			// Moving to the first sibling puts the newest entry at the top of the layout.
			logItem.transform.SetAsFirstSibling();
			logItem.Initialize(gameResult);
			logItem.Display();
		}
		
		private void RecycleLastItem()
		{
			// Recycles only when exactly logLength items are shown; with fewer, the log simply
			// grows.
			if(activeVisuals.Count != logLength)
				return;
			
			// Index 0 is the oldest entry, because new items are appended to the end.
			CardIconVisuals item = activeVisuals[0];
			activeVisuals.RemoveAt(0);
			item.Reset();
			visuals.Add(item);
		}
		
		private void OnGameTerminated()
		{
			// Resets every shown item and returns it to the pool so the next game starts with an
			// empty log.
			for(int index = 0; index < activeVisuals.Count; index++)
			{
				activeVisuals[index].Reset();
				visuals.Add(activeVisuals[index]);
			}
			activeVisuals.Clear();
		}
	}
}
