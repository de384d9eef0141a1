/*
 * Invisible raycast target: the mesh is emptied so nothing is drawn, while Raycast accepts every
 * point the raycaster passes in.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Generic
{
    // Used to collider UI touch stuff
    public class UICollider : Graphic
    {
        public override bool Raycast(Vector2 sp, UnityEngine.Camera eventCamera)
        {
            return true;
        }

        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}
