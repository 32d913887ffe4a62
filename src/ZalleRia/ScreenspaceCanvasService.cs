/*
 * Singleton screen-space canvas offering the same static add, reAdd and remove calls as the other
 * canvas services, plus access to the camera assigned to its Canvas. Statics act on the last
 * instance to run Awake.
 */
using UnityEngine;

namespace ZalleRia
{
    public class ScreenspaceCanvasService : CanvasService
    {
        static ScreenspaceCanvasService instance = null;

        private void Awake()
        {
            instance = this;
            // With the canvas at the origin and unrotated, world and canvas-local coordinates
            // differ only by the canvas scale.
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }

        private void OnDestroy()
        {
            // Only the registered instance clears the static, so an older duplicate being
            // destroyed does not unset a newer one.
            if (instance == this)
                instance = null;
        }

        public static GameObject Add(GameObject prefab, Vector3 position, Quaternion rotation)
        {
            return instance.add(prefab, position, rotation);
        }

        public static GameObject ReAdd(GameObject g, Vector3 position, Quaternion rotation)
        {
            return instance.reAdd(g, position, rotation);
        }

        public static GameObject Remove(GameObject g)
        {
            return instance.remove(g);
        }

        public static Transform CanvasTransform
        {
            get { return instance.transform; }
        }

        public static Camera ScreenCamera
        {
            get { return instance.screenCamera; }
            set { instance.screenCamera = value; }
        }

        /// <summary>
        /// Reads and writes the worldCamera of the Canvas on this GameObject, fetching the
        /// component on every access.
        /// </summary>
        Camera screenCamera
        {
            get { return gameObject.GetComponent<Canvas>().worldCamera; }
            set { gameObject.GetComponent<Canvas>().worldCamera = value; }
        }
    }
}
