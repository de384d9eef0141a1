/*
 * On instantiation, pushes the inspector's height, title text and close-button flag into the
 * PopupWindow instance; these default to 1000, "TITLE" and visible.
 */
using Pelsara.Framework.SubPrefab;
using UnityEngine;

namespace Pelsara.Mirage.UI.Widgets.Windows
{
    public class PopupWindowSubPrefab : SubPrefab<PopupWindow>
    {
        [SerializeField] private float height = 1000f;
        [SerializeField] private string text = "TITLE";
        [SerializeField] private bool closeButtonActive = true;

        public override void OnInstantiate()
        {
            Instance.SetHeight(height);
            Instance.SetText(text);
            Instance.SetCloseButtonActive(closeButtonActive);
        }
    }
}
