/*
 * Connects every IWindowEventListener component on its GameObject to the window with the
 * configured WindowID once the window service is available, and disconnects them when destroyed.
 * Listeners are collected in Awake, before Initialize can run.
 */
using UnityEngine;
using Pelsara.Framework.Core;
using Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Framework.UserInterface
{
    [RequireComponent(typeof(IWindowEventListener))]
    public class WidgetLinker : MonoBehaviour 
    {
        [SerializeField] private WindowID windowId;

        private ServiceReference<IWindowService> windowService;
        private IWindowEventListener[] eventListeners;
        
        private IWindow window;
        
        private void Awake()
        {
            eventListeners = GetComponents<IWindowEventListener>();
            
            // Get or wait for the window service
            windowService.WaitForInstance(Initialize);
        }

        /// <summary>
        /// May run during Awake or later. If no window matches windowId, nothing is registered, and
        /// OnDestroy skips unregistering.
        /// </summary>
        private void Initialize(IWindowService instance)
        {
            window = instance.GetWindow(windowId);
            if (window != null)
            {
                // Register the events
                RegisterListeners();
            }
        }

        private void OnDestroy()
        {
            if (window != null)
            {
                UnregisterListeners();
            }
        }

        private void RegisterListeners()
        {
            for (int i = 0; i < eventListeners.Length; i++)
            {
                eventListeners[i].RegisterEvents(window);
            }
        }

        /// <summary>
        /// Passes the same window back, so each listener detaches only if it is still linked to
        /// that window.
        /// </summary>
        private void UnregisterListeners()
        {
            for (int i = 0; i < eventListeners.Length; i++)
            {
                eventListeners[i].UnregisterEvents(window);
            }
        }
    }
}
