/*
 * Slowly turns this object toward a new random orientation, picked every randomizationDelay
 * seconds, and publishes its forward vector as the global shader vector _Rotation.
 */
using UnityEngine;

namespace Pelsara.Mirage.Effects
{
    public class UpdateShaderDeviceRotation : UnityEngine.MonoBehaviour {
        [UnityEngine.SerializeField] private float randomizationDelay = 2.2f;
        [UnityEngine.SerializeField] private float smoothing = 0.33f;

        private Quaternion idleRotation = UnityEngine.Quaternion.identity;
        private Quaternion smoothRotation = UnityEngine.Quaternion.identity;

        private UnityEngine.Quaternion randomRotation;

        private float currentTime = 0;

        private void Update()
        {
            UnityEngine.Quaternion newRotation = UnityEngine.Quaternion.identity;

            currentTime += UnityEngine.Time.deltaTime;
            if (currentTime > randomizationDelay) {
                currentTime = 0;
                randomRotation = UnityEngine.Random.rotation;
            }

            // Two chained Slerps smooth the motion twice, so the direction eases in instead of
            // snapping. At 60 fps each step moves about 0.0167 × 0.33 ≈ 0.0055 of the remaining
            // way.
            idleRotation = UnityEngine.Quaternion.Slerp(idleRotation, randomRotation, UnityEngine.Time.deltaTime * smoothing);
            smoothRotation = UnityEngine.Quaternion.Slerp(smoothRotation, idleRotation, UnityEngine.Time.deltaTime * smoothing);

            // newRotation is identity, so the product is just smoothRotation.
            transform.rotation = newRotation * smoothRotation;

            UnityEngine.Shader.SetGlobalVector("_Rotation", transform.forward);
        }
    }
}
