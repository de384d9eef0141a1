/*
 * Turns a horizontal ScrollRect into a paged slider whose pages are screenWidth wide. After a drag
 * it snaps to the nearest page, and it eases to pages chosen by the buttons or SetScreen.
 * Positions are normalized scroll values: page i sits at i / screens, where screens is the last
 * page index. The page count is recomputed every frame from the content width, and the pagination
 * dots are rebuilt whenever it changes. Update eases toward lerpTarget while lerp is set; dragging
 * clears lerp, and ending a drag sets a new target.
 */
using Pelsara.Framework.UserInterface;
using Pelsara.Pooling;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI
{

    [RequireComponent(typeof(ScrollRect))]
    [AddComponentMenu("UI/Deck Slider")]
    public class DeckSlider : MonoBehaviour, IOnWindowInitialized, IBeginDragHandler, IEndDragHandler, IDragHandler
    {
        private Transform screensContainer;
        [SerializeField] private ScrollRect scrollRect;
        private float lerpTarget;
        private bool lerp;
        private int containerSize;

        [SerializeField] private Image paginationPreview;
        [SerializeField] private Button NextButton;
        [SerializeField] private Button PrevButton;
        [SerializeField] private Sprite selectedDot;
        [SerializeField] private Sprite deselectedDot;
        /// <summary>
        /// If left at 0, this becomes the ScrollRect's own width in OnWindowInitialized.
        /// </summary>
        [SerializeField] private float screenWidth;

        private GameObject paginationRootGameObject;
        private List<Image> paginationDots = new List<Image>();
        /// <summary>
        /// Index of the last page, not the page count: three pages give 2.
        /// </summary>
        private int screens = 1;
        private int currentScreen;
        private int startingScreen = 1;
        /// <summary>
        /// Lets the first OnDrag of each drag stand in for OnBeginDrag; it is reset when the drag
        /// ends.
        /// </summary>
        private bool startDrag = true;

        /// <summary>
        /// CheckScreenAmount reads screensContainer, which is set only here, so this must run
        /// before the first Start or Update.
        /// </summary>
        public void OnWindowInitialized(Window window)
        {
            if (scrollRect == null)
                scrollRect = gameObject.GetComponent<ScrollRect>();
            screensContainer = scrollRect.content;

            screenWidth = (screenWidth != 0) ? screenWidth : scrollRect.GetComponent<RectTransform>().rect.width;
            currentScreen = startingScreen;

            // The dot template's parent is the object that TogglePagination shows or hides.
            paginationRootGameObject = paginationPreview.transform.parent.gameObject;
        }

        private void Start()
        {
            CheckScreenAmount();

            lerp = true;

            ChangeBulletsInfo(CurrentScreen());
            scrollRect.horizontalNormalizedPosition = currentScreen / (float)screens;


            if (NextButton)
            {
                NextButton.onClick.AddListener(() => NextScreen());
            }

            if (PrevButton)
            {
                PrevButton.onClick.AddListener(() => PreviousScreen());
            }
        }

        void Update()
        {
            CheckScreenAmount();
            if (lerp)
            {
                // Each frame covers 7.5 × deltaTime of the remaining distance; the dots switch
                // once within 0.1 of the target, and easing stops within 0.00001.
                scrollRect.horizontalNormalizedPosition = Mathf.Lerp(scrollRect.horizontalNormalizedPosition, lerpTarget, (7.5f) * Time.deltaTime);
                if (Mathf.Abs(scrollRect.horizontalNormalizedPosition - lerpTarget) < 0.00001f)
                {
                    lerp = false;
                }
                if (Mathf.Abs(scrollRect.horizontalNormalizedPosition - lerpTarget) < 0.1f)
                {
                    ChangeBulletsInfo(CurrentScreen());
                }
            }
        }

        private void CheckScreenAmount(int newScreens = -1)
        {
            if (newScreens == -1)
            {
                // Example: content 3000 wide with screenWidth 1000 gives ceil(3) - 1 = 2, meaning
                // pages 0 to 2.
                newScreens = Mathf.CeilToInt(screensContainer.GetComponent<RectTransform>().rect.width / screenWidth) - 1;
            }

            // A result of a single page or less keeps the previous value, so screens never drops
            // below 1 and the divisions by screens cannot divide by zero.
            if (newScreens <= 0)
                return;

            if (newScreens != -1 && screens != newScreens)
            {
                screens = newScreens;
                RefreshDots();
                ChangeBulletsInfo(currentScreen);
            }
        }

        /// <summary>
        /// Steps relative to the page nearest the current scroll position and highlights the target
        /// dot straight away.
        /// </summary>
        public void NextScreen()
        {
            if (CurrentScreen() < screens)
            {
                lerp = true;
                lerpTarget = (CurrentScreen() + 1) / (float)screens;

                ChangeBulletsInfo(CurrentScreen() + 1);
            }
        }

        public void PreviousScreen()
        {
            if (CurrentScreen() > 0)
            {
                lerp = true;
                lerpTarget = (CurrentScreen() - 1) / (float)screens;

                ChangeBulletsInfo(CurrentScreen() - 1);
            }
        }

        /// <summary>
        /// Same stepping as NextScreen and PreviousScreen, but counted from the stored
        /// currentScreen instead of the scroll position.
        /// </summary>
        private void NextScreenCommand()
        {
            if (currentScreen < screens)
            {
                lerp = true;
                lerpTarget = (currentScreen + 1) / (float)screens;

                ChangeBulletsInfo(currentScreen + 1);
            }
        }

        private void PrevScreenCommand()
        {
            if (currentScreen > 0)
            {
                lerp = true;
                lerpTarget = (currentScreen - 1) / (float)screens;

                ChangeBulletsInfo(currentScreen - 1);
            }
        }

        /// <summary>
        /// Velocity is scaled by 0.15 per viewport width, capped at one page, and subtracted from
        /// the position, so a quick fling carries the snap onward. Example: screens 2 (step 0.5),
        /// width 1000, position 0.6. Velocity 0 gives round(1.2) = 1, so the result is 0.5.
        /// Velocity -2000 gives an effect of -0.3, position 0.9, round(1.8) = 2, so the result is
        /// 1.0.
        /// </summary>
        private float FindClosestFrom(float position, float speed)
        {
            float stepSize = 1f / screens;
            float speedEffect = speed / scrollRect.GetComponent<RectTransform>().rect.width * 15f / 100f;
            position -= Mathf.Clamp(speedEffect, -stepSize, stepSize);

            var index = Mathf.RoundToInt(position * screens);
            // Keeps the chosen page within 0 to screens.
            index = Mathf.Clamp(index, 0, screens);

            return stepSize * index;
        }

        public int CurrentScreen()
        {
            return Mathf.RoundToInt(scrollRect.horizontalNormalizedPosition * screens);
        }

        public void TogglePagination(bool isOn)
        {
            paginationRootGameObject.SetActive(isOn);
        }

        /// <summary>
        /// The target is index / targetScreens, and targetScreens defaults to the current last page
        /// index. Without animation the position jumps there and the dots update at once.
        /// </summary>
        public void SetScreen(int index, int targetScreens = -1, bool animated = true)
        {
            if (targetScreens == -1)
            {
                targetScreens = screens;
            }
            

            currentScreen = index;
            lerpTarget = (1f / (float)targetScreens) * index;
            
            if (animated)
            {
                lerp = true;
            }
            else
            {
                scrollRect.horizontalNormalizedPosition = lerpTarget;
                ChangeBulletsInfo(CurrentScreen());
            }

            CheckScreenAmount(screens);
        }

        private void ChangeBulletsInfo(int currentScreen)
        {
            if (paginationPreview == null)
                return;

            for (int i = 0; i < paginationDots.Count; i++)
            {
                paginationDots[i].sprite = currentScreen == i ? selectedDot : deselectedDot;
            }
        }

        /// <summary>
        /// Hides the template dot and passes each existing dot to SimplePool.Despawn, working from
        /// the end so RemoveAt keeps earlier indices valid. It then creates screens + 1 dots, one
        /// per page, from the template.
        /// </summary>
        private void RefreshDots()
        {
            if (paginationPreview == null)
                return;

            paginationPreview.gameObject.SetActive(false);
            for (var i = paginationDots.Count - 1; i >= 0; i--)
            {
                SimplePool.Despawn(paginationDots[i]);
                paginationDots.RemoveAt(i);
            }

            for (int i = 0; i < screens + 1; i++)
            {
                var preview = paginationPreview.InstantiateAsSibling();
                preview.gameObject.SetActive(true);
                paginationDots.Add(preview);
            }
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            currentScreen = CurrentScreen();
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            startDrag = true;
            lerp = true;
            lerpTarget = FindClosestFrom(scrollRect.horizontalNormalizedPosition, scrollRect.velocity.x);
        }

        public void OnDrag(PointerEventData eventData)
        {
            // Stops any easing so the pointer alone moves the content.
            lerp = false;
            if (startDrag)
            {
                OnBeginDrag(eventData);
                startDrag = false;
            }
        }

    }
}
