using UnityEngine;

public static class GameObjectExtension {  
    /// <summary>
    /// With recursive set, every descendant gets the layer, depth first.
    /// </summary>
    public static void SetLayer(this GameObject obj, int layer, bool recursive) {
        obj.layer = layer;
        if(!recursive) {
            return;
        }
        foreach(Transform child in obj.transform) {
            child.gameObject.SetLayer(layer, recursive);
        }
    }

    /// <summary>
    /// Copies the component's object under the same parent and returns the copy's component.
    /// </summary>
    public static T InstantiateAsSibling<T>(this T component) where T : Component {
        return Object.Instantiate(component, component.transform.parent, false);
    }
}
