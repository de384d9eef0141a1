/*
 * Shifts the object's world position by a serialized offset once, one frame after Start.
 */
using System.Collections;
using UnityEngine;

public class MoveWorldPosition : MonoBehaviour
{
    [SerializeField]
    Vector3 worldOffset;

    IEnumerator Start()
    {
        yield return null;
        transform.position += worldOffset;
    }
}
