/*
 * Turns this object to face the same horizontal direction as the active camera. It does this once
 * in the first Update after spawning and again whenever the rotation-changed callback fires.
 * Update disables the component after one rotation, so the work does not repeat every frame.
 */
using Pelsara.Framework.Core.ServiceLocator;
using Pelsara.Mirage.Camera;
using Pelsara.Pooling;
using UnityEngine;

public class RotateYAxisTowardsMainCamera : MonoBehaviour, IOnSpawn, IOnRotationChanged
{
    private ServiceReference<CameraController> cameraController;

    public void OnSpawn()
    {
        enabled = true;
    }

    public void OnRotationChanged()
    {
        RotateTorwardsCamera();
    }

    private void Update()
    {
        RotateTorwardsCamera();

        enabled = false;
    }

    private void RotateTorwardsCamera()
    {
        var activeCamera = cameraController.Reference.ActiveCamera;
        var forward = activeCamera.transform.forward;
        // Zeroing y keeps the object upright. A camera tilted 45 degrees downward still gives a
        // level facing direction.
        forward.y = 0;
        transform.forward = forward;
    }
}
