/*
 * Multiplies its transform's local scale component by component with scaleMultiplier, once at
 * start and only on platforms listed in scaleForPlatform.
 */
using System;
using UnityEngine;

using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;

namespace Pelsara.Mirage.UI.Utilities {
    public class PlatformScaler : MonoBehaviour {
        [SerializeField]
        private PlatformID[] scaleForPlatform;
        [SerializeField]
        private Vector3 scaleMultiplier = Vector3.one;

        private ServiceReference<IWindowService> windowsManagerService;

        private void Start() {
            PlatformID currentPlatformID = windowsManagerService.Reference.GetPlatformID();
            if (Array.Exists(scaleForPlatform, (platformIDItem) => { return platformIDItem == currentPlatformID; })) {
                // For example, a local scale of (2, 2, 1) with multiplier (0.5, 1, 1) becomes (1,
                // 2, 1); it runs only in Start, so this component never compounds it.
                Vector3 scaleResult = transform.localScale;
                scaleResult.x = scaleResult.x * scaleMultiplier.x;
                scaleResult.y = scaleResult.y * scaleMultiplier.y;
                scaleResult.z = scaleResult.z * scaleMultiplier.z;
                transform.localScale = scaleResult;
            }
        }
    }
}
