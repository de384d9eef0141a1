/*
 * Base for card action panels that fade in or out for a selected collection card. Subclasses
 * decide visibility through ShouldBeDisplayed and handle the action button through
 * OnClickOnActionButton. They call StartAction and CompleteAction to raise the public events.
 * OnWindowInitialized wires the button, and each Initialize resets the panel before deciding
 * whether to show it.
 */
using DG.Tweening;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Client;
using Pelsara.Mirage.Client.Cards;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    [RequireComponent(typeof(CanvasGroup))]
    public abstract class BaseCardActionGUI : MonoBehaviour, IOnWindowInitialized
    {
        protected ServiceReference<Resources.IResourceService> resourceService = new ServiceReference<Resources.IResourceService>();
        protected ServiceReference<ICardCollectionManager> collectionManager = new ServiceReference<ICardCollectionManager>();

        [SerializeField] protected Image fuseBarFill;
        [SerializeField] protected Image wildcardBarFill;
        [SerializeField] protected TextMeshProUGUI fuseBarText;
        [SerializeField] protected float fuseBarWidth;
        [SerializeField] protected CanvasGroup actionButtonCanvasGroup;
        [SerializeField] protected Button actionButton;
        [SerializeField] protected ButtonHighlightSubPrefab highlightSubPrefab;
        [SerializeField] protected PopupCardActionCostGUI popupCardActionCostGUI;
        [SerializeField] protected CardInfoWindow cardInfoWindow;
        [SerializeField] protected CardFuseAnimatorController cardFuseAnimatorController;
        [SerializeField] protected Pelsara.Mirage.UI.Windows.Collection.CardInfoCollectionCarousel carousel;
        [SerializeField] private CanvasGroup canasGroup;

        public event Action OnCardActionStarted;
        public event Action<bool> OnCardActionCompleted;

        protected abstract bool ShouldBeDisplayed { get; }

        protected Pelsara.Mirage.Client.Cards.CollectionCard card;
        
        public void OnWindowInitialized(Pelsara.Framework.UserInterface.Window window)
        {
            // OnDestroy removes these listeners. The highlight sub-prefab is instantiated once,
            // here.
            actionButton.onClick.AddListener(OnClickOnActionButton);
            highlightSubPrefab.Instantiate();
        }

        private void OnDestroy()
        {
            actionButton.onClick.RemoveAllListeners();
        }

        public void Initialize(Pelsara.Mirage.Client.Cards.CollectionCard targetCard)
        {
            // The base Clear leaves the panel hidden and inactive. After it, the hide branch of
            // ToggleActivation does nothing, and the show branch always fades in from alpha 0 over
            // half a second.
            Clear();
            // The card is set before ShouldBeDisplayed is read, so subclasses can base visibility
            // on it.
            card = targetCard;

            ToggleActivation(ShouldBeDisplayed);

            if (!ShouldBeDisplayed) return;

            UpdateDisplay();
        }

        protected void ToggleActivation(bool shouldBeDisplayed)
        {
            if (shouldBeDisplayed)
            {
                if (!gameObject.activeSelf)
                {
                    gameObject.SetActive(true);
                    canasGroup.DOFade(1f, 0.5f);
                }
            }
            else if(gameObject.activeSelf)
            {
                // Deactivation waits until the fade-out completes.
                canasGroup.DOFade(0f, 0.5f).OnComplete(() => 
                {
                    gameObject.SetActive(false);
                });
            }
        }

        protected virtual void Clear()
        {
            canasGroup.alpha = 0f;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The base version only fades the action button group in over half a second.
        /// </summary>
        protected virtual void UpdateDisplay()
        {
            actionButtonCanvasGroup.DOFade(1f, 0.5f);
        }

        protected abstract void OnClickOnActionButton();

        /// <summary>
        /// Subclasses call these around their action, and CompleteAction reports whether it
        /// succeeded.
        /// </summary>
        protected void StartAction()
        {
            OnCardActionStarted.Dispatch();
        }

        protected void CompleteAction(bool success)
        {
            OnCardActionCompleted.Dispatch(success);
        }
    }
}
