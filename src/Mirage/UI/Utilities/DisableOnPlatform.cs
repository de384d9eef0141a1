/*
 * Deactivates its game object at start when running on a platform ticked in the inspector; of the
 * four flags, only android is checked.
 */
using UnityEngine;

using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.UI.Utilities {
    public class DisableOnPlatform : MonoBehaviour {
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
            // This happens once, in Start, and nothing here turns the object back on.
            gameObject.SetActive(false);
        }
    }
}
