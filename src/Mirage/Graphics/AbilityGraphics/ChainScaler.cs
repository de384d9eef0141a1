/*
 * Stretches a chain between two points. It turns toward the end point raised or lowered to the
 * start point's height, then sets local Z scale to the full 3D distance: from (0,0,0) to (3,4,0)
 * the Z scale becomes 5.
 */
using UnityEngine;

namespace Pelsara.Mirage.Graphics.AbilityGraphics
{
    public class ChainScaler : MonoBehaviour
    {
        public void SetStartAndEndPoint(Vector3 startPoint, Vector3 endPoint)
        {
            Vector3 oldScale = transform.localScale;
            
            transform.LookAt(new Vector3(endPoint.x, startPoint.y, endPoint.z));
            
            float dist = Vector3.Distance(startPoint, endPoint);

            transform.localScale = new Vector3(
                oldScale.x,
                oldScale.y,
                dist
            );
        }
    }
}
