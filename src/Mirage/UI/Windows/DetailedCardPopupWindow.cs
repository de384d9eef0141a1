/*
 * Presents a card's visuals enlarged over a fading background, either flying out of a board tile
 * or starting from a given point. The static Show overloads fetch the window from the window
 * service, store the card, and run the matching entry animation before opening it. The tile path
 * plays a grid routine first and only moves the card into cardRootObject when that routine
 * finishes; the point path does that move at once. Hiding stops the tweens and the routine and
 * hands the card visuals back to VisualsManager.
 */
using UnityEngine;
using DG.Tweening;
using Pelsara.Mirage.Client.Board;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.UI.Visualizers;
using Pelsara.Mirage.UI.Windows.Gameplay;
using Pelsara.Mirage.Graphics;
using Pelsara.Framework.Routines;
using Pelsara.Mirage.Client.Cards;

namespace Pelsara.Mirage.UI.Windows
{
    public class DetailedCardPopupWindow : Window, IOnWindowHide
    {
        /// <summary>
        /// Final card scale inside cardRootObject; at 1.4 the card ends at (1.4, 1.4, 1.4).
        /// </summary>
        [SerializeField] private float cardSizeMultiplier = 1.4f;
        [SerializeField] private Transform cardRootObject;
        [SerializeField] private CanvasGroup background;

        private readonly ServiceReference<VisualsManager> visualsManager;

        private Tile positionToShowFrom;
        private Color outlineColor;
        private CardVisuals cardVisuals;
        private CollectionCard collectionCard;

        private bool animating;

        private Routine showRoutine;

        public static void Show(CardVisuals cardVisuals, Tile origin, CollectionCard collectionCard = null)
        {
            ServiceReference<IWindowService> windowManager = new ServiceReference<IWindowService>();
            DetailedCardPopupWindow window = windowManager.Reference.GetWindow<DetailedCardPopupWindow>();
            window.cardVisuals = cardVisuals;
            window.collectionCard = collectionCard;
            window.positionToShowFrom = origin;
            // The fields are set before DisplayFromTile because it reads cardVisuals and
            // positionToShowFrom.
            window.DisplayFromTile();            
            window.Open();
        }

        public static void Show(CardVisuals cardVisuals, Vector3 startPoint, CollectionCard collectionCard = null)
        {
            ServiceReference<IWindowService> windowManager = new ServiceReference<IWindowService>();
            DetailedCardPopupWindow window = windowManager.Reference.GetWindow<DetailedCardPopupWindow>();
            // The card is placed at startPoint before Display, so AnimateTo starts from there.
            cardVisuals.transform.position = startPoint;
            window.cardVisuals = cardVisuals;
            window.collectionCard = collectionCard;
            window.positionToShowFrom = null;            
            window.Display();
            window.Open();
        }

        public static void Hide()
        {
            ServiceReference<IWindowService> windowManager = new ServiceReference<IWindowService>();
            DetailedCardPopupWindow window = windowManager.Reference.GetWindow<DetailedCardPopupWindow>();
            window.Close();
        }

        #region private methods

        private void Display()
        {                        
            cardVisuals.SetGraphicsSize(CardVisuals.Size.Big);
            // Scale and background alpha start at zero so AnimateTo and DOFade grow them in from
            // nothing.
            cardVisuals.transform.localScale = Vector3.zero;
            background.alpha = 0;
            cardVisuals.AnimateTo(0.33f, cardRootObject, null, Vector3.one  * cardSizeMultiplier, true);
            background.DOFade(1, 0.3f);

            cardVisuals.SetInteractable(false);
            cardVisuals.gameObject.SetActive(true);
            cardVisuals.SetAlpha(1f, 0.1f);

        }

        private void DisplayFromTile()
        {
            cardVisuals.SetGraphicsSize(CardVisuals.Size.Big);
            cardVisuals.transform.localScale = Vector3.zero;
            animating = true;
            background.alpha = 0;
            showRoutine = AnimateCardOnGrid.ShowCardFromGridUnit(cardVisuals, positionToShowFrom, 0);
            showRoutine.OnFinishedEvent += ShowRoutine_OnFinishedEvent;

            cardVisuals.SetInteractable(false);
            cardVisuals.gameObject.SetActive(true);
            cardVisuals.SetAlpha(1f, 0.1f);
        }

        public void OnWindowHide()
        {
            background.alpha = 0;
            background.DOKill();
            // Stops the tile routine before the card visuals are released below.
            showRoutine.Kill();
            AnimateCardOnGrid.Reset();
            visualsManager.Reference.ReleaseCardVisuals(cardVisuals);
        }

        /// <summary>
        /// Second stage of the tile path: once the grid routine ends, the card moves into
        /// cardRootObject over 0.33 seconds and the background fades in over 0.3 seconds.
        /// </summary>
        private void ShowRoutine_OnFinishedEvent()
        {
            cardVisuals.AnimateTo(0.33f, cardRootObject, null, Vector3.one * cardSizeMultiplier, true);
            background.DOFade(1, 0.3f);
            animating = false;
        }

        #endregion
    }
}
