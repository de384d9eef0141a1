using UnityEngine;


namespace Pelsara.Mirage.UI.Scene
{
    /// <summary>
    /// Adjust Top and Middle based on size
    /// </summary>
    public class BarSizeController : MonoBehaviour
    {
        [SerializeField]
        Transform top;
        [SerializeField]
        Transform middle;
        
        /// <summary>
        /// Top sits at local height size and middle stretches to scale size, so middle's mesh is
        /// assumed one unit tall with a bottom pivot.
        /// </summary>
        public void SetSize(int size)
        {
            // top rests at size
            Vector3 topLocalPosition = top.transform.localPosition;
            topLocalPosition.y = size;
            top.transform.localPosition = topLocalPosition;

            // middle scales to size
            Vector3 middleLocalScale = middle.transform.localScale;
            middleLocalScale.y = size;
            middle.transform.localScale = middleLocalScale;
        }
    }
}
