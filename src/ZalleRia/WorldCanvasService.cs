/*
 * Singleton world-space canvas that HelpService parents its help billboards to; static Add, ReAdd,
 * Remove and WorldCamera all act on the last instance to run Awake.
 */
using UnityEngine;

namespace ZalleRia
{
    public class WorldCanvasService : CanvasService
    {
        static WorldCanvasService instance = null;

        private void Awake()
        {
            instance = this;
            // Resetting to origin and identity makes canvas-local positions match world positions
            // up to the canvas scale.
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }

        private void OnDestroy()
        {
            // The static is cleared only when this object is still the registered instance.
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

        public static Camera WorldCamera
        {
            get { return instance.worldCamera; }
            set { instance.worldCamera = value; }
        }

        /// <summary>
        /// Gets or sets the Canvas component's worldCamera on this GameObject, looking the
        /// component up on each access.
        /// </summary>
        Camera worldCamera
        {
            get { return gameObject.GetComponent<Canvas>().worldCamera; }
            set { gameObject.GetComponent<Canvas>().worldCamera = value; }
        }
    }
}
