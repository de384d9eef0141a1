/*
 * Turns an Escape key press into a back notification for the topmost open window that handles it.
 * NotifyWindow sorts the open windows by layer order and calls every active IOnBackButtonPressed
 * component in the first window that has any.
 */
using Pelsara.Framework.Core;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using System.Linq;
using UnityEngine;

namespace Pelsara.Mirage.UI
{
    public class BackButtonController : MonoBehaviour
    {
        public static BackButtonController Instance => instance;
        
        static BackButtonController instance;

        WindowManager windowManager => ServiceLocator.Service<IWindowService>.Instance as WindowManager;

        public void Awake()
        {
            // The last instance to wake becomes the static Instance.
            instance = this;
        }

        void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                NotifyWindow();
            }
        }

        void NotifyWindow()
        {
            // Copied to a list so sorting leaves the manager's collection untouched. The
            // comparison puts higher Layer.Order first, so orders 1, 5, 3 become 5, 3, 1.
            var windows = windowManager.OpenWindows.ToList();
            
            // sort by order from top to bottom
            windows.Sort((a, b) => b.Layer.Order - a.Layer.Order);

            // for each open window that has a back button notifier, notify it
            for (int i = 0; i < windows.Count; i++)
            {
                // Passing false skips inactive children.
                var notifiers = windows[i].GetComponentsInChildren<IOnBackButtonPressed>(false);
                
                if(notifiers.IsEmpty())
                    continue;

                for (int j = 0; j < notifiers.Length; j++)
                {
                    notifiers[j].OnBackButtonPressed();
                }
                break;
            }
        }
    }
}
