/*
 * Provides two back-button handlers: one closes a window, the other replays a Button click.
 */
using UnityEngine;
using UnityEngine.UI;
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI
{
    public class CloseWindowOnBack : MonoBehaviour, IOnBackButtonPressed
    {
        [SerializeField]
        WindowID targetWindowId;

        ServiceLocator.ServiceReference<IWindowService> windowService;

        public void OnBackButtonPressed()
        {
            // With no target set, CloseLast is called instead of closing a specific window.
            if(targetWindowId == null)
            {
                windowService.Reference.CloseLast();
            }
            else
            {
                windowService.Reference.Close(targetWindowId);
            }
        }
    }

    /// <summary>
    /// RequireComponent makes the editor add a Button, which GetButton fetches once and caches.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class InvokeBackButtonPress : MonoBehaviour, IOnBackButtonPressed
    {
        Button button;

        Button GetButton()
        {
            if (button == null)
            {
                button = GetComponent<Button>();
            }
            return button;
        }
        public void OnBackButtonPressed()
        {
            // Invoking onClick runs its listeners directly, without the Button's interactable
            // check.
            GetButton().onClick.Invoke();
        }
    }
}
