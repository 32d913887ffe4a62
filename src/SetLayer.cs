/*
 * Assigns the layer to the object and then, recursively and depth first, to every descendant in
 * its hierarchy.
 */
using UnityEngine;

public static class SetLayer
{
    public static void SetLayerRecursively(GameObject obj, int layer)
    {
        obj.layer = layer;

        int i;
        Transform t = obj.transform;

        for (i = 0; i < t.childCount; i++)
        {
            SetLayerRecursively(t.GetChild(i).gameObject, layer);
        }

    }
 
}
