/*
 * Raises the inspector-configured onShow and onHide UnityEvents when the window begins to show or
 * to hide; the shown, hidden and focus events are ignored.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Pelsara.Framework.UserInterface
{
    public class UnityEventWidget : GUIWidget 
    {
        [SerializeField] private UnityEvent onShow;
        [SerializeField] private UnityEvent onHide;
        
        protected override void OnShowEvent(IWindow window)
        {
            base.OnShowEvent(window);
            onShow.Invoke();
        }

        protected override void OnHideEvent(IWindow window)
        {
            base.OnHideEvent(window);
            onHide.Invoke();
        }
    }
}
