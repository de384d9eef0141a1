/*
 * Popup window that only closes itself when its close button is clicked; the listener is attached
 * once the window is initialized.
 */
using Pelsara.Framework.UserInterface;
using UnityEngine;
using UnityEngine.UI;

namespace Pelsara.Mirage.UI.Windows
{
    public class AdBlockerPopupWindow : Window, IOnWindowInitialized
    {
        [SerializeField] private Button closeButton;

        public void OnWindowInitialized(Window window)
        {
            closeButton.onClick.AddListener(OnCloseButtonClick);
        }

        private void OnCloseButtonClick()
        {
            Close();
        }
    }
}
