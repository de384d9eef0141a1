/*
 * Pairs a Unity camera with a CameraController.Type and registers it with the CameraController
 * service, both in Start and whenever a game scene starts. Registration lets the controller enable
 * or disable it. Enabling toggles the whole GameObject, not just the camera component.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.SceneManagement;
using UnityEngine;

namespace Pelsara.Mirage.Camera
{
    public class CameraObject : MonoBehaviour, IOnGameSceneStart
    {
        [SerializeField]
        private new UnityEngine.Camera camera;

        [SerializeField]
        private CameraController.Type type;
        private ServiceReference<CameraController> cameraController;

        public UnityEngine.Camera Camera
        {
            get
            {
                return camera;
            }
        }

        public CameraController.Type Type
        {
            get
            {
                return type;
            }
        }

        private void Start()
        {
            // Registering immediately activates or deactivates this object, depending on whether
            // its type matches the controller's active type.
            cameraController.Reference.RegisterCamera(this);
        }

        public void OnGameSceneStart()
        {
            cameraController.Reference.RegisterCamera(this);
        }

        public void Enable(bool enable)
        {
            gameObject.SetActive(enable);
        }
    }
}
