/*
 * Turns pointer movement over a rect into a choice among numberOfItems equal slots. Slots stack
 * top to bottom on desktop and left to right on touch. Select and deselect events fire whenever
 * the slot changes, and a popup anchor moves to that slot's centre. On desktop, Update polls the
 * mouse while it hovers, and a click reports the hovered slot; on touch, the slot follows down and
 * drag events, and a release within 0.2 s with no drag counts as a click. Moving far enough from
 * the press point (sideways on desktop, upward on touch) raises a single pick event and freezes
 * the selection until the next press or enter; window hide, focus and pause events drop any
 * selection that was not picked and clear hover state.
 */
using System;
using System.Collections.Generic;
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.Routines;
using Pelsara.Framework.UserInterface;
using Pelsara.Mirage.Graphics;
using UnityEngine;
using UnityEngine.EventSystems;

public class DragSelector : MonoBehaviour, IPointerDownHandler, IPointerEnterHandler, IPointerClickHandler, IPointerExitHandler, IDragHandler, IPointerUpHandler, IOnWindowHide
{
    public event Action<PointerEventData, int> OnClickItemEvent;

    public event Action<int> OnSelectItemEvent;

    public event Action<int> OnDeselectItemEvent;

    public event Action<PointerEventData, int> OnItemPickedEvent;

    protected ServiceReference<IWindowService> windowService = new ServiceReference<IWindowService>();

    private ServiceReference<PlatformService> platformService = new ServiceReference<PlatformService>();

    /// <summary>
    /// Minimum distance, in the rect's local units, kept between the popup anchor and the rect's
    /// edges along the slot axis.
    /// </summary>
    [SerializeField]
    private float popupDistanceFromBorder = 500f;

    /// <summary>
    /// Screen-pixel distance from the press point that turns a drag into a pick; it is compared
    /// against PointerEventData positions.
    /// </summary>
    [SerializeField]
    private float pickingDistance = 100f;

    [SerializeField]
    private RectTransform selectedPopupAnchor;

    [SerializeField]
    private bool allowMultiTouch = true;

    /// <summary>
    /// Pointer ids accepted on touch platforms; an empty list accepts every id.
    /// </summary>
    [SerializeField]
    private List<int> allowedTouchIndices;

    /// <summary>
    /// Camera passed to the screen-to-local conversion used to find the slot.
    /// </summary>
    [SerializeField]
    private Camera pressEventCamera;

    /// <summary>
    /// Latched true once a pick gesture fires; it blocks further selection changes and keeps the
    /// selection on release or exit.
    /// </summary>
    private bool picked = false;

    /// <summary>
    /// Pointer id of the current press, or -1 when there is none; with allowMultiTouch off, other
    /// ids are ignored while it is set.
    /// </summary>
    private int activeTouch = -1;

    /// <summary>
    /// Index of the highlighted slot, or -1 for none.
    /// </summary>
    private int selectedItem = -1;

    private RectTransform rectTransform;

    /// <summary>
    /// Slot count; set it through SetNumberOfItems before any pointer input, because the slot math
    /// divides by it.
    /// </summary>
    private int numberOfItems;

    /// <summary>
    /// True only during the 0.2 s after a touch press, and only if no drag happened in between.
    /// </summary>
    private bool clickPossible;

    private Routine clickTimeoutRoutine;

    private bool pointerOver = false;

    /// <summary>
    /// Screen mouse position from the previous frame; Vector2.zero marks that there is no previous
    /// sample after an exit or release.
    /// </summary>
    private Vector2 lastMousePos;

    private bool cardHeld;

    public RectTransform SelectedPopupAnchor => selectedPopupAnchor;

    private void Awake()
    {
        rectTransform = GetComponent<RectTransform>();
    }

    public void SetNumberOfItems(int number)
    {
        numberOfItems = number;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // On desktop a press only resets the pick latch; selection comes from hovering, not from
        // the press.
        if (platformService.Reference.IsDesktop)
        {
            picked = false;
            activeTouch = eventData.pointerId;
            return;
        }

        if (!IsTouchAllowed(eventData.pointerId))
        {
            return;
        }

        picked = false;
        activeTouch = eventData.pointerId;
        // Cleared directly, so no deselect event is raised for a slot left over from an earlier
        // gesture.
        selectedItem = -1;
        // The press and current positions are the same here, so this selects the slot under the
        // finger instead of picking.
        UpdateSelection(eventData);

        clickPossible = true;

        // Closes the click window after 0.2 s; OnDrag and OnPointerUp stop it sooner.
        clickTimeoutRoutine = Routine.WaitForSeconds(0.2f, () =>
        {
            clickPossible = false;
        });
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (platformService.Reference.IsDesktop)
        {
            return;
        }

        if (!IsTouchAllowed(eventData.pointerId))
        {
            return;
        }

        // Captured before DeselectItem resets selectedItem to -1, so the click reports the slot
        // that was under the finger.
        int currentSelectedItem = selectedItem;
        activeTouch = -1;

        // A picked slot stays selected after release; any other slot is deselected.
        if (!picked)
        {
            DeselectItem();
        }

        if (clickPossible)
        {
            OnClickItemEvent?.Invoke(eventData, currentSelectedItem);

            clickPossible = false;

            if (clickTimeoutRoutine != null)
            {
                clickTimeoutRoutine.Stop();
            }
        }
    }

    private Vector2 MouseDelta
    {
        get
        {
            // Returns zero while lastMousePos holds the zero sentinel, until Update records the
            // next position.
            if (lastMousePos == Vector2.zero)
            {
                return Vector2.zero;
            }

            return lastMousePos - (Vector2)Input.mousePosition;
        }
    }

	public void OnPointerEnter(PointerEventData eventData)
    {
        if (!platformService.Reference.IsDesktop)
        {
            return;
        }


        // Reset without a deselect event; the next Update selects the slot under the cursor.
        selectedItem = -1;
        picked = false;

        pointerOver = true;
        lastMousePos = eventData.position;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!platformService.Reference.IsDesktop)
        {
            return;
        }

        pointerOver = false;
        lastMousePos = Vector2.zero;
        // This path keeps a picked selection, whereas ReleaseMouse deselects even when picked.
        if (!picked)
        {
            DeselectItem();
        }
    }

    /// <summary>
    /// Public desktop reset that drops hover state and the selection regardless of the pick latch.
    /// </summary>
    public void ReleaseMouse()
    {
        if (!platformService.Reference.IsDesktop)
        {
            return;
        }

        pointerOver = false;
        lastMousePos = Vector2.zero;
        DeselectItem();
    }

    private void Update()
    {
        if (!platformService.Reference.IsDesktop)
        {
            return;
        }

        // Polls every frame while hovering, so the slot follows the mouse without a drag; polling
        // stops once a pick has latched.
        if (pointerOver && !picked)
        {
            UpdateSelectionPostTest(Input.mousePosition, MouseDelta);
        }

        // Recorded after the selection update, so MouseDelta measures movement between consecutive
        // frames.
        lastMousePos = Input.mousePosition;
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (!platformService.Reference.IsDesktop)
        {
            return;
        }

        // Reports selectedItem as it stands, which is -1 when nothing is hovered.
        OnClickItemEvent?.Invoke(eventData, selectedItem);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (platformService.Reference.IsDesktop)
        {
            // Desktop drags run the pick test; with pickingDistance at 100, moving 120 px sideways
            // from the press point picks.
            UpdateSelection(eventData);

            if (clickPossible)
            {
                clickPossible = false;
            }

            return;
        }

        if (!IsTouchAllowed(eventData.pointerId))
        {
            return;
        }

        // A touch drag either picks or moves the selection, and any drag ends the click window.
        UpdateSelection(eventData);

        if (clickPossible)
        {
            clickPossible = false;

            if (clickTimeoutRoutine != null)
            {
                clickTimeoutRoutine.Stop();
            }
        }
    }

    private void UpdateSelection(PointerEventData eventData)
    {
        // Once picked, nothing changes here until OnPointerDown or OnPointerEnter clears the
        // latch.
        if (picked)
        {
            return;
        }

        if (IsMouseMovementPick(eventData))
        {
            picked = true;
            PickItem(eventData);
            return;
        }

        UpdateSelectionPostTest(eventData.position, eventData.delta);
    }

    private void UpdateSelectionPostTest(Vector2 pos, Vector2 delta)
    {
        // Calculate position of pointer
        Vector2 positionNormalized;
        Vector2 position;

        int newSelectedItem = selectedItem;

        bool selecedItemChanged = false;

        bool positionSet = GetPointerPositionInRect(rectTransform, pos, out positionNormalized, out position);

        if (platformService.Reference.IsDesktop)
        {
            // Slot from the vertical fraction, flipped so the top slot is 0: with 5 items and a
            // normalized y of 0.9, FloorToInt(4.5) = 4 and 5 - 1 - 4 = 0. The clamp keeps points
            // above or below the rect within 0..numberOfItems-1.
            newSelectedItem = numberOfItems - 1 - Mathf.Clamp(Mathf.FloorToInt(positionNormalized.y * numberOfItems), 0, numberOfItems - 1);
            selecedItemChanged = newSelectedItem != selectedItem;
            if (selecedItemChanged)
            {
                DeselectItem();
                selectedItem = newSelectedItem;
            }

            position.x = rectTransform.rect.center.x;
            // Slot centre in local y: for slot 0 of 5 with pivot 0.5 and height 2000, (4.5 / 5 -
            // 0.5) * 2000 = 800, which the next line clamps to 1000 - 500 = 500 with the default
            // border distance.
            position.y = (((numberOfItems - 1 - newSelectedItem) + 0.5f) / numberOfItems - rectTransform.pivot.y) * rectTransform.sizeDelta.y;
            position.y = Mathf.Clamp(position.y, rectTransform.rect.yMin + popupDistanceFromBorder, rectTransform.rect.yMax - popupDistanceFromBorder);
        }
        else
        {
            // Only mostly sideways or downward moves change the touch slot; an upward move leaves
            // the slot fixed while a pick builds up.
            if (IsBrowsingSwipe(delta))
            {
                if (positionSet)
                {
                    // Left-to-right slot: with 4 items and a normalized x of 0.25, FloorToInt(1.0)
                    // = 1.
                    newSelectedItem = Mathf.Clamp(Mathf.FloorToInt(positionNormalized.x * numberOfItems), 0, numberOfItems - 1);
                }

                selecedItemChanged = newSelectedItem != selectedItem;
                if (selecedItemChanged)
                {
                    DeselectItem();
                    selectedItem = newSelectedItem;
                }
            }

            // Only x moves to the slot centre; y keeps the pointer's local y from the conversion
            // above.
            position.x = ((newSelectedItem + 0.5f) / numberOfItems - rectTransform.pivot.x) * rectTransform.sizeDelta.x;
            position.x = Mathf.Clamp(position.x, rectTransform.rect.xMin + popupDistanceFromBorder, rectTransform.rect.xMax - popupDistanceFromBorder);
        }

        selectedPopupAnchor.anchoredPosition = position;
        // Select fires after the anchor has moved, so listeners see the popup already in place.
        if (selecedItemChanged)
        {
            SelectItem(newSelectedItem);
        }
    }

    private bool IsBrowsingSwipe(Vector2 delta)
    {
        // Zero movement counts as browsing, so the initial press selects a slot.
        if (delta.sqrMagnitude < float.Epsilon)
        {
            return true;
        }

        if (platformService.Reference.IsDesktop)
        {
            return delta.x < Mathf.Abs(delta.y / 6f);
        }
        
        // Browsing when upward movement is less than a sixth of the horizontal movement: delta
        // (12, 1) browses because 1 < 2, while (12, 3) does not; any downward delta browses.
        return delta.y < Mathf.Abs(delta.x / 6f);
    }

    private bool IsMouseMovementPick(PointerEventData eventData)
    {
        if (platformService.Reference.IsDesktop)
        {
            // Desktop pick: horizontal distance from the press point beyond pickingDistance, in
            // either direction.
            return Math.Abs(eventData.pressPosition.x - eventData.position.x) > pickingDistance;
        }
        
        // Touch pick: upward travel only, because screen y grows upward; a downward drag never
        // picks.
        return eventData.position.y - eventData.pressPosition.y > pickingDistance;
    }

    private void SelectItem(int newSelectedItem)
    {
        OnSelectItemEvent?.Invoke(newSelectedItem);
    }

    /// <summary>
    /// Raises deselect only when something is selected, so repeated calls fire it at most once.
    /// </summary>
    private void DeselectItem()
    {
        if (selectedItem != -1)
        {
            OnDeselectItemEvent?.Invoke(selectedItem);
            selectedItem = -1;
        }
    }

    private void PickItem(PointerEventData eventData)
    {
        OnItemPickedEvent?.Invoke(eventData, selectedItem);
    }

    private bool GetPointerPositionInRect(RectTransform rectTransform, PointerEventData eventData, out Vector2 positionNormalized, out Vector2 position)
    {
        bool positionSet = RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, eventData.position, eventData.pressEventCamera, out position);

        positionNormalized = new Vector2();
        if (positionSet)
        {
            positionNormalized.x = position.x / rectTransform.sizeDelta.x + rectTransform.pivot.x;
            positionNormalized.y = position.y / rectTransform.sizeDelta.y + rectTransform.pivot.y;
        }

        return positionSet;
    }

    private bool GetPointerPositionInRect(RectTransform rectTransform, Vector2 pos, out Vector2 positionNormalized, out Vector2 position)
    {
        // Uses the serialized pressEventCamera, because Update has no event camera to pass.
        bool positionSet = RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, pos, pressEventCamera, out position);

        positionNormalized = new Vector2();
        if (positionSet)
        {
            // Maps local coordinates to 0..1 across the rect: with pivot 0.5, width 800 and local
            // x -200, the result is -0.25 + 0.5 = 0.25.
            positionNormalized.x = position.x / rectTransform.sizeDelta.x + rectTransform.pivot.x;
            positionNormalized.y = position.y / rectTransform.sizeDelta.y + rectTransform.pivot.y;
        }

        return positionSet;
    }

    private bool IsTouchAllowed(int index)
    {
        // With multi-touch off, a second finger is ignored while another press is active.
        if (!allowMultiTouch && activeTouch != -1 && index != activeTouch)
        {
            return false;
        }

        // An empty whitelist allows every pointer id.
        if (allowedTouchIndices.Count > 0 && !allowedTouchIndices.Contains(index))
        {
            return false;
        }

        return true;
    }

    public void OnWindowHide()
    {
        if (!picked)
        {
            DeselectItem();
        }

        // OnPointerExit ignores its argument, so null is fine; it clears hover state on desktop
        // and does nothing on other platforms.
        OnPointerExit(null);
    }

    /// <summary>
    /// Runs when focus is gained and when it is lost, dropping hover state either way.
    /// </summary>
    private void OnApplicationFocus(bool focus)
    {
        if (!picked)
        {
            DeselectItem();
        }

        OnPointerExit(null);
    }
    
    private void OnApplicationPause(bool pauseStatus)
    {
        if (!picked)
        {
            DeselectItem();
        }

        OnPointerExit(null);
    }
}
