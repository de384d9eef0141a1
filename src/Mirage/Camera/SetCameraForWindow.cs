/*
 * When its window is shown, asks the CameraController service to switch to the configured camera
 * type. That enables the matching camera and disables the other registered ones.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Framework.UserInterface;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class SetCameraForWindow : MonoBehaviour, IOnWindowShow
    {
        [SerializeField]
        private CameraController.Type camera;
        private ServiceReference<CameraController> cameraController;

        public void OnWindowShow()
        {
            cameraController.Reference.SwitchToCamera(camera);
        }
    }
}
