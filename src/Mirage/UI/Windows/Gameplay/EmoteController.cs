/*
 * Runs the in-match emote picker. At game start it shows the open button only in a multiplayer
 * match with a resolvable deck, and fills the picker with the emotes whose Kingdom matches that
 * deck. Opening fades the picker in. Picking an emote sends it to the match, plays it on the local
 * display and locks the open button until that playback calls back. On non-desktop platforms, a
 * polling routine closes the picker after a release, unless pointerDownOnItem holds it open. The
 * mute toggle starts or stops the EmoteListener that shows remote emotes.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Data;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.Graphics;
using Pelsara.Mirage.Graphics.EmoteVisualization;
using Pelsara.Mirage.Multiplayer;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Pelsara.Framework.Enums;
using UnityEngine.EventSystems;
using Pelsara.Framework.Routines;

namespace Pelsara.Mirage.UI.Windows.Gameplay
{
    public class EmoteController : MonoBehaviour, IOnWindowInitialized
    {

        [SerializeField]
        private LayoutGroup emoteLayoutGroup;
        [SerializeField]
        private GameObject emoteDisplayItemPrefab;
        [SerializeField]
        private Button windowOpenButton;
        [SerializeField]
        private CanvasGroup windowCanvasGroup;
        [SerializeField]
        private EmoteDisplay localEmoteDisplay;
        [SerializeField]
        private EmoteListener remoteListener;
        [SerializeField]
        private Toggle muteToggle;

        /// <summary>
        /// Picker alpha when closed and when open. The picker fades between the two over 0.2 s.
        /// </summary>
        [SerializeField]
        private float canvasInActiveAlpha;
        [SerializeField]
        private float canvasActiveAlpha = 1;

        private ServiceReference<IGameService> gameService = new ServiceReference<IGameService>();
        private ServiceReference<MultiplayerService> multiplayerService = new ServiceReference<MultiplayerService>();
        private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();
        private ServiceReference<GameDataService> gameDataService = new ServiceReference<GameDataService>();
        private ServiceReference<PlatformService> platformService = new ServiceReference<PlatformService>();

        /// <summary>
        /// Optional AnimateOnOffScreen components on this object and on the open button. Either may
        /// be null, and each is checked before use.
        /// </summary>
        private AnimateOnOffScreen displayComponent;
        private AnimateOnOffScreen buttonComponent;

        private Routine windowCloseUpdateRoutine;

        /// <summary>
        /// Set when a press lands on an emote item or when the mute toggle changes. The close
        /// routine skips one close while it is set and then clears it.
        /// </summary>
        private bool pointerDownOnItem;

        public void OnWindowInitialized(Window window)
        {
            gameService.Reference.OnGameInitializedEvent += OnGameInitialized;
            gameService.Reference.OnGameTerminatedEvent += OnGameTerminated;
            windowOpenButton.onClick.AddListener(OnEmoteWindowOpen);

            // The picker starts closed: faded to the inactive alpha, deactivated and
            // non-interactive. OnEmoteWindowOpen checks for the deactivated state.
            windowCanvasGroup.alpha = canvasInActiveAlpha;
            windowCanvasGroup.gameObject.SetActive(false);
            windowCanvasGroup.interactable = false;

            muteToggle.onValueChanged.AddListener(OnMuteToggled);

            displayComponent = GetComponent<AnimateOnOffScreen>();
            buttonComponent = windowOpenButton.GetComponent<AnimateOnOffScreen>();
        }

        private void OnGameInitialized()
        {
            DeckTemplate deck = deckManager.Reference.GetDeck(gameDataService.Reference.SelectedDeckID);
            // When the selected deck ID resolves to no deck, or the match is single player, the
            // open button is hidden and the picker is left empty.
            if(deck == null || gameService.Reference.IsSinglePlayer)
            {
                windowOpenButton.gameObject.SetActive(false);
                return;
            }
            else
            {
                windowOpenButton.gameObject.SetActive(true);
            }

            var items = Enum<EmoteVisualsDataItem>.Values.Where((data) => data.Kingdom == deck.Kingdom).ToList();
            // Each match starts unmuted. If the toggle was on, Unity fires onValueChanged, and
            // OnMuteToggled(false) starts listening again.
            muteToggle.isOn = false;
            emoteLayoutGroup.Populate<EmoteVisualsDataItem, EmoteVisualizer>(items, emoteDisplayItemPrefab, OnEmoteItemCreated);
        }

        private void OnGameTerminated()
        {
            emoteLayoutGroup.Clear<EmoteVisualsDataItem, EmoteVisualizer>(OnEmoteItemRemoved);
        }

        private void OnEmoteItemCreated(EmoteVisualizer emoteVisualizer)
        {
            // The click handler is a lambda, so OnEmoteItemRemoved clears it with
            // RemoveAllListeners instead of removing it by reference.
            emoteVisualizer.Button.onClick.AddListener(()=>OnEmoteItemClicked(emoteVisualizer));
            emoteVisualizer.OnPointerDownEvent += OnEmoteItemPointerDown;
            emoteVisualizer.OnPointerUpEvent += OnEmoteItemPointerUp;
        }

        private void OnEmoteItemRemoved(EmoteVisualizer emoteVisualizer)
        {
            emoteVisualizer.Button.onClick.RemoveAllListeners();
            emoteVisualizer.OnPointerDownEvent -= OnEmoteItemPointerDown;
            emoteVisualizer.OnPointerUpEvent -= OnEmoteItemPointerUp;
        }

        private void OnEmoteWindowOpen()
        {
            // If the picker is already open, a second press does nothing and no second close
            // routine starts.
            if (windowCanvasGroup.gameObject.activeSelf)
                return;

            windowCanvasGroup.gameObject.SetActive(true);
            windowCanvasGroup.interactable = true;
            windowCanvasGroup.DOFade(canvasActiveAlpha, 0.2f);

            if(!platformService.Reference.IsDesktop)
                windowCloseUpdateRoutine = Routine.Start(WindowCloseUpdate());
        }

        private IEnumerator WindowCloseUpdate()
        {
            // Waits one frame before polling, so the release that opened the picker is not counted
            // as a tap.
            yield return null;
            while(true)
            {
                // Each release of the primary mouse button schedules a check three frames later,
                // which leaves time for item pointer and mute handlers to set pointerDownOnItem.
                // The flag is cleared after each check.
                if(Input.GetMouseButtonUp(0))
                {
                    Routine.WaitForNumberOfFrames(3, () =>
                    {
                        if (!pointerDownOnItem)
                            CloseEmoteWindow();
                        pointerDownOnItem = false;
                    });
                }
                yield return null;
            }
        }

        private void CloseEmoteWindow()
        {
            windowCanvasGroup.interactable = false;
            windowCanvasGroup.DOFade(canvasInActiveAlpha, 0.2f).OnComplete(() =>
            {
                windowCanvasGroup.gameObject.SetActive(false);
            });

            // Stops the polling routine so a closed picker is not closed again on later taps.
            windowCloseUpdateRoutine.Kill();
        }

        private void OnEmoteItemPointerDown(PointerEventData eventData)
        {
            pointerDownOnItem = true;
        }

        private void OnEmoteItemPointerUp(PointerEventData obj)
        {
            pointerDownOnItem = false;
        }

        private void OnEmoteItemClicked( EmoteVisualizer emoteVisualizer)
        {
            // The open button stays locked until the local display calls back, which EmoteDisplay
            // does once the bubble has scaled in.
            windowOpenButton.interactable = false;
            // The emote is sent by its asset name along with the current match ID.
            multiplayerService.Reference.SendEmote(gameService.Reference.CurrentMatchId, emoteVisualizer.Item.name);
            localEmoteDisplay.ShowEmote(emoteVisualizer.Item, () =>
            {
                windowOpenButton.interactable = true;
            });

            CloseEmoteWindow();
            // Both on/off-screen animations receive false, and each is skipped when its component
            // is absent.
            if(displayComponent != null)
                displayComponent.AnimateToOffScreen(false);
            if (buttonComponent != null)
                buttonComponent.AnimateToOnScreen(false);
        }

        private void OnMuteToggled(bool mute)
        {
            // Marks the tap as inside the picker, so the close routine does not shut it after a
            // mute change.
            pointerDownOnItem = true;
            if (mute)
            {
                remoteListener.StopListening();
            }
            else
            {
                remoteListener.StartListening();
            }
        }
    }
}
