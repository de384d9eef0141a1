/*
 * When its window gains focus, asks the BackgroundController service to queue a cross-fade to the
 * configured Background.
 */
using Pelsara.Framework.UserInterface;
using Pelsara.Framework.Core.ServiceLocator;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class SetBackgroundColor : MonoBehaviour, IOnWindowFocus
    {
        [SerializeField]
        private Background background;

        private ServiceReference<BackgroundController> backgroundController;

        public void OnWindowFocus()
        {
            backgroundController.Reference.SetBackground(background);
        }
    }
}
