/*
 * Shows a busy overlay with a spinning icon while a given promise is pending. Show opens the
 * window, stores the delay for the pop-in animation and closes the window when the promise
 * settles. OnWindowShow plays the pop-in using that stored delay, and Update spins the icon every
 * frame while the window is active.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using Promises;
using DG.Tweening;
using UnityEngine;
using ServiceLocator = Pelsara.Framework.Core.ServiceLocator;

namespace Pelsara.Mirage.UI.Windows
{
    public class StatusWindow : Window, IOnWindowShow
    {
        [SerializeField]
        private Transform refreshIcon;

        [SerializeField]
        private Transform refreshBackground;

        [SerializeField]
        private GameObject background;

        [SerializeField]
        private float rotationSpeed = 35f;

        private float timeout;

        /// <summary>
        /// Silently does nothing when there is no window service, no focussed window or no
        /// StatusWindow. A rejected promise always closes the window; with closeOnFinish false, the
        /// window stays open after success.
        /// </summary>
        public static void Show(IPromise promise, bool showBackground = true, float timeout = 0, bool closeOnFinish = true)
        {
            var windowService = ServiceLocator.Service<IWindowService>.Instance;

            if (windowService == null || windowService.FocussedWindow == null)
            {
                return;
            }

            StatusWindow window = windowService.GetWindow<StatusWindow>();
            if (window == null)
            {
                return;
            }

            window.timeout = timeout;
            window.background.gameObject.SetActive(showBackground);
            window.Open();

            promise
                .Catch((_) => { window.Close(); })
                .Then(() =>
                {
                    if (closeOnFinish)
                        window.Close();
                });
        }

        /// <summary>
        /// Works like the non-generic overload but always closes when the promise settles; the
        /// resolved value is ignored.
        /// </summary>
        public static void Show<T>(IPromise<T> promise, bool showBackground = true, float timeout = 0)
        {
            var windowService = ServiceLocator.Service<IWindowService>.Instance;

            if (windowService == null || windowService.FocussedWindow == null)
            {
                return;
            }

            StatusWindow window = windowService.GetWindow<StatusWindow>();
            if (window == null)
            {
                return;
            }

            window.timeout = timeout;
            window.background.gameObject.SetActive(showBackground);
            window.Open();

            promise
                .Catch((_) => { window.Close(); })
                .Then((arg) => { window.Close(); });
        }

        public static void Hide()
        {
			var windowService = ServiceLocator.Service<IWindowService>.Instance;

            StatusWindow window = windowService.GetWindow<StatusWindow>();
            window.Close();
        }

        public void OnWindowShow()
        {
            // Completing any running tweens first makes a reopen start from full scale.
            refreshIcon.DOKill(true);
            refreshBackground.DOKill(true);

            // Both parts grow from zero over 0.25 seconds. The background waits timeout seconds
            // and the icon 0.1 seconds more, so a timeout of 0 gives delays of 0 and 0.1 seconds.
            refreshIcon.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCirc).From().SetDelay(timeout+0.1f);
            refreshBackground.transform.DOScale(Vector3.zero, 0.25f).SetEase(Ease.OutCirc).From().SetDelay(timeout);
        }
        
        /// <summary>
        /// At the default speed of 35 the icon turns 35 degrees per second, whatever the frame
        /// rate.
        /// </summary>
        private void Update()
        {
            // Spin the icon for some feedback
            refreshIcon.Rotate(0, 0, Time.deltaTime * rotationSpeed);
        }
    }
}
