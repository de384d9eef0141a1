/*
 * Relays pointer events from this object to the Button inside the BuyButton sub-prefab, so
 * pressing here acts like pressing that button.
 */
using Pelsara.Mirage.UI.Widgets.Buttons;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class AlternateButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler
{
    [SerializeField]
    BuyButtonSubPrefab buttonPrefab;

    public void OnPointerClick(PointerEventData eventData)
    {
        // Calls the click listeners directly, skipping the Button's own interactable check.
        buttonPrefab.Instance.Button.onClick.Invoke();
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        buttonPrefab.Instance.Button.OnPointerDown(eventData);
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        buttonPrefab.Instance.Button.OnPointerUp(eventData);
    }

}
