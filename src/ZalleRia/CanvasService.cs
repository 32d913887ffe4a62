/*
 * Base for canvas components: add instantiates a prefab under this transform, reAdd moves an
 * existing object under it, and remove detaches a child to the scene root; each returns the
 * object.
 */
using UnityEngine;

namespace ZalleRia
{
    public class CanvasService : MonoBehaviour
    {
        protected GameObject add(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return GameObject.Instantiate(prefab, position, rotation, transform);
        }

        /// <summary>
        /// Position and rotation are local to the canvas here, whereas Instantiate in add takes
        /// them in world space.
        /// </summary>
        protected GameObject reAdd(GameObject g, Vector3 position, Quaternion rotation)
        {
            g.transform.SetParent(transform);
            g.transform.localPosition = position;
            g.transform.localRotation = rotation;

            return g;
        }

        protected GameObject remove(GameObject g)
        {

            // Only a direct child is detached; anything else is left in place with an error
            // logged.
            if (g.transform.parent == transform)
            {
                g.transform.SetParent(null);
            }
            else
                Debug.LogError("CanvaseService Remove - parent != transform for "+g.name);

            return g;
        }

    }
}
