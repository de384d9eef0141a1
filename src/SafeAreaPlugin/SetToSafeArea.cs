using UnityEngine;

namespace Pelsara.SafeAreaPlugin
{
    /// <summary>
    /// Fits its RectTransform to the screen's safe area (the part not covered by notches or
    /// rounded corners) by setting its anchors; Update applies the current safe area.
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public class SetToSafeArea : MonoBehaviour
    {
        public void Update()
        {
            Rect safeArea = Screen.safeArea;
            RectTransform rectTransform = (RectTransform)transform;
            rectTransform.anchorMin = new Vector2(safeArea.xMin / Screen.width, safeArea.yMin / Screen.height);
            rectTransform.anchorMax = new Vector2(safeArea.xMax / Screen.width, safeArea.yMax / Screen.height);
        }
    }
}
