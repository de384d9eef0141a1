/*
 * Shows a deck's edit options on click and hides them on the next left mouse release, which a
 * per-frame routine polls for. Initialize stores the deck and wires the rename and remove buttons.
 * Remove asks for confirmation and then removes the deck through the deck manager; rename only
 * shows a popup whose callbacks are empty.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Localization;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Configs.Decks;
using Pelsara.Mirage.UI.Windows;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Pelsara.Mirage.UI.Widgets.Buttons
{
    public class DeckEditButton : MonoBehaviour, IPointerClickHandler
    {
        private ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

        private ServiceReference<IDeckManager> deckManager = new ServiceReference<IDeckManager>();

        [SerializeField]
        private RectTransform editOptions;

        private bool active = false;

        [SerializeField]
        private TextButton renameButton;

        [SerializeField]
        private TextButton removeButton;

        private Routine updateRoutine;

        private DeckTemplate deckTemplate;

        /// <summary>
        /// Call once per instance; each call adds another listener to both buttons.
        /// </summary>
        public void Initialize(DeckTemplate deckTemplate)
        {
            this.deckTemplate = deckTemplate;

            renameButton.Button.onClick.AddListener(OnRenameClick);
            removeButton.Button.onClick.AddListener(OnRemoveClick);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // The routine starts only when the panel goes from inactive to active, so repeated
            // clicks while it is open do not stack routines.
            if (!active)
            {
                updateRoutine = Routine.Update(this, UpdateTillOnClickEvent);
            }

            active = true;
            editOptions.gameObject.SetActive(active);
        }

        public void OnReset()
        {
            active = false;

            editOptions.gameObject.SetActive(active);
        }

        private void OnRenameClick()
        {
            InfoPopupWindow.ShowConfirmOrCancel("Are you sure?", "This does nothing yet...", () => { }, () => { });
        }

        private void OnRemoveClick()
        {
            InfoPopupWindow.ShowConfirmOrCancel("Are you sure?", "This cannot be undone!",
                                                () => 
                                                {
                                                    RemoveDeck();
                                                }, 
                                                () => { });
        }

        private void RemoveDeck()
        {
            deckManager.Reference.RemoveDeck(deckTemplate);
        }

        private void UpdateTillOnClickEvent()
        {
            if (!active)
            {
                return;
            }

            if (Input.GetMouseButtonUp(0))
            {
                OnReset();
                // Stopping here ends the polling; the next click starts a fresh routine.
                updateRoutine.Stop();
            }
        }
    }
}
