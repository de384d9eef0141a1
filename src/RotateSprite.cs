/*
 * Spins its object about world Z at rotationSpeed degrees per second, scaled by frame time.
 */
using UnityEngine;

public class RotateSprite : MonoBehaviour {
    [SerializeField]
    private float rotationSpeed = 100f;

    private void Update() {
        transform.Rotate(Vector3.forward, rotationSpeed * Time.deltaTime, Space.World);
    }
}
