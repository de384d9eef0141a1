/*
 * Frame around popup content that exposes its close button and lets callers set the title text and
 * height.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Widgets.Windows
{
    public class PopupWindow : MonoBehaviour
    {
        [SerializeField] private Button closeButton;
        [SerializeField] private RectTransform windowRect;

        [SerializeField] private Text textField;

        public Button CloseButton
        {
            get
            {
                // When no button was assigned, the first Button found among the children is used
                // and cached.
                if (closeButton == null)
                {
                    closeButton = GetComponentInChildren<Button>();
                }

                return closeButton;
            }
        }

        public void SetHeight(float height)
        {
            // With horizontally stretched anchors, the negative width delta makes the rect 40
            // units narrower than its parent, 20 on each side.
            windowRect.sizeDelta = new Vector2(-2 * 20, height);
        }

        public void SetText(string text)
        {
            if (textField != null)
            {
                textField.text = text;
            }
        }

        public void SetCloseButtonActive(bool activate)
        {
            CloseButton.gameObject.SetActive(activate);
        }
    }
}
