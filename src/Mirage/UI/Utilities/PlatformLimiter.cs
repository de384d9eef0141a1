/*
 * Deactivates its game object at start when the window service reports a platform listed in
 * disableForPlatforms.
 */
using System;
using UnityEngine;

using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.UI.Utilities {
    public class PlatformLimiter : MonoBehaviour {
        [SerializeField]
        private PlatformID[] disableForPlatforms;

        private ServiceReference<IWindowService> windowsManagerService;

        private void Start() {
            PlatformID currentPlatformID = windowsManagerService.Reference.GetPlatformID();
            // An empty list never matches, so the object stays active.
            if (Array.Exists(disableForPlatforms, (platformIDItem) => { return platformIDItem == currentPlatformID; })) {
                Disable();
            }
        }

        private void Disable() {
            gameObject.SetActive(false);
        }
    }
}
