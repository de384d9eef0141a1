/*
 * Each frame, copies the inspector fade value into the "_Fade" float of every cached material, so
 * animating fadeValue fades the unit. Awake gathers renderers from the listed non-null objects and
 * caches their materials.
 */
using System.Collections.Generic;
using UnityEngine;

public class UnitMaterialParameterSetter : MonoBehaviour
{
    [SerializeField] private GameObject[] meshObject;
    [SerializeField, Range(0f, 1f)] private float fadeValue;

    private List<Renderer> renderers = new List<Renderer>();
    private List<Material> materials = new List<Material>();

    private void Awake()
    {
        for(int i = 0; i < meshObject.Length; i++)
        {
            if(meshObject[i] != null)
            {
                renderers.AddRange(meshObject[i].GetComponents<Renderer>());
            }
        }

        for(int i = 0; i < renderers.Count; i++)
        {
            // Renderer.material returns a per-renderer material instance, so setting the fade does
            // not change the shared asset.
            materials.Add(renderers[i].material);
        }
    }

    private void UpdateFade()
    {
        for(int i = 0; i < materials.Count; i++)
        {
            materials[i].SetFloat("_Fade", fadeValue);
        }
    }

    private void Update()
    {
        UpdateFade();
    }
}
