/*
 * Activates its GameObject when the window starts showing and deactivates it when hiding starts;
 * invert swaps the two, so the object is active only while the window is hidden.
 */
using UnityEngine;

namespace Pelsara.Framework.UserInterface
{
    public class GameObjectWidget : GUIWidget 
    {
        [SerializeField] private bool invert;

        protected override void OnShowEvent(IWindow window)
        {
            base.OnShowEvent(window);
            gameObject.SetActive(!invert);
        }

        protected override void OnHideEvent(IWindow window)
        {
            base.OnHideEvent(window);
            gameObject.SetActive(invert);
        }
    }
}
