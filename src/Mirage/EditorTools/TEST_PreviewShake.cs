/*
 * Lets a configured key trigger a camera shake while the game runs. Each frame it polls the key,
 * and on the frame the key goes down it asks the located CameraEffects service to shake.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Camera;
using UnityEngine;

namespace Pelsara.Mirage.EditorTools
{
    public class TEST_PreviewShake : MonoBehaviour
    {
        private readonly ServiceReference<CameraEffects> cameraEffects = new ServiceReference<CameraEffects>();

        [SerializeField] private KeyCode keyCode;

        [SerializeField] private float shakeAmount;
        [SerializeField] private float shakeDuration;

        private void Update()
        {
            if (Input.GetKeyDown(keyCode))
            {
                // Vector3.one * shakeAmount gives the same strength on x, y and z; for example,
                // 0.5 yields (0.5, 0.5, 0.5), applied for shakeDuration.
                cameraEffects.Reference.Shake(shakeDuration, Vector3.one * shakeAmount);
            }
        }
    }
}
