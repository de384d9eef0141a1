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
}
