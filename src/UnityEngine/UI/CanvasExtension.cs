/*
 * Converts world positions to canvas coordinates and rectangles to screen space. Both
 * ConvertToUIPosition overloads take the camera's viewport point for a world position, scale it by
 * the canvas RectTransform's sizeDelta and subtract half the size, so the canvas centre is the
 * origin. GetBounds returns the screen-space box around a RectTransform's four world corners.
 */
using UnityEngine;

namespace UnityEngine.UI
{
    public static class CanvasExtension
    {
        public static Vector2 ConvertToUIPosition(this Transform targetTransform, RectTransform canvasRectTransform, Camera camera)
        {
            Vector3 screenPosition = camera.WorldToViewportPoint(targetTransform.position);
            // For example, viewport (0.75, 0.5) on an 800 by 600 canvas gives (600 - 400, 300 -
            // 300) = (200, 0); the viewport z is ignored.
            Vector2 position = new Vector2((screenPosition.x * canvasRectTransform.sizeDelta.x) - (canvasRectTransform.sizeDelta.x * 0.5f),
                                         (screenPosition.y * canvasRectTransform.sizeDelta.y) - (canvasRectTransform.sizeDelta.y * 0.5f));
            return position;
        }

        public static Vector2 ConvertToUIPosition(this RectTransform canvasRectTransform, Camera camera, Vector3 position)
        {
            Vector3 screenPosition = camera.WorldToViewportPoint(position);
            Vector2 result = new Vector2((screenPosition.x * canvasRectTransform.sizeDelta.x) - (canvasRectTransform.sizeDelta.x * 0.5f),
                                         (screenPosition.y * canvasRectTransform.sizeDelta.y) - (canvasRectTransform.sizeDelta.y * 0.5f));
            return result;
        }

        public static Rect GetBounds(this RectTransform rectTransform)
        {
            Vector3[] corners = new Vector3[4];
            rectTransform.GetWorldCorners(corners);
            // Starting the bounds at opposite infinities lets the first corner set all four of
            // them.
            float minX = float.PositiveInfinity, maxX = float.NegativeInfinity, minY = float.PositiveInfinity, maxY = float.NegativeInfinity;
            for (int i = 0; i < 4; ++i)
            {
                // With a null camera, WorldToScreenPoint takes the world x and y as screen pixels,
                // which matches an overlay canvas.
                Vector3 screenPoint = RectTransformUtility.WorldToScreenPoint(null, corners[i]);
                if (screenPoint.x < minX)
                {
                    minX = screenPoint.x;
                }
                if (screenPoint.x > maxX)
                {
                    maxX = screenPoint.x;
                }
                if (screenPoint.y < minY)
                {
                    minY = screenPoint.y;
                }
                if (screenPoint.y > maxY)
                {
                    maxY = screenPoint.y;
                }
                corners[i] = screenPoint;
            }
            Rect rect = new Rect(minX, minY, maxX - minX, maxY - minY);
            return rect;
        }
    }
}
