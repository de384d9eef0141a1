/*
 * Hides a ScrollRect's scrollbars at start on Android when the android flag is set; the ios, steam
 * and webgl flags are not read here.
 */
using UnityEngine;
using UnityEngine.UI;

using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.UI.Utilities {
    public class DisableScrollbarOnPlatform : MonoBehaviour {
        [SerializeField]
        private ScrollRect scrollRect;

        [SerializeField]
        private bool android;
        [SerializeField]
        private bool ios;
        [SerializeField]
        private bool steam;
        [SerializeField]
        private bool webgl;
        
        private void Start() {
            if (android && Application.platform == RuntimePlatform.Android) {
                Disable();
            }
        }

        private void Disable() {
            // Each bar is deactivated and then unlinked from the ScrollRect, so the ScrollRect
            // stops referencing the hidden bar; the null checks let either axis have no bar.
            if (scrollRect.verticalScrollbar != null) {
                scrollRect.verticalScrollbar.gameObject.SetActive(false);
                scrollRect.verticalScrollbar = null;
            }
            if (scrollRect.horizontalScrollbar != null) {
                scrollRect.horizontalScrollbar.gameObject.SetActive(false);
                scrollRect.horizontalScrollbar = null;
            }
        }
    }
}
