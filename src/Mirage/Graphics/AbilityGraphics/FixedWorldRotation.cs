/*
 * Every frame, in edit mode too, overwrites the world rotation with fixed Euler angles, so the
 * parent's rotation never turns this object.
 */
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    [ExecuteInEditMode]
    public class FixedWorldRotation : MonoBehaviour
    {
        [SerializeField]
        private Vector3 worldRotation;
        
        private void Update()
        {
            transform.rotation = Quaternion.Euler(worldRotation);
        }
    }
}
