/*
 * Singleton overlay canvas exposing CanvasService's add, reAdd and remove as static calls on the
 * most recently awakened instance; every static member needs that instance to exist.
 */
using UnityEngine;

namespace ZalleRia
{
    public class OverlayCanvasService : CanvasService
    {
        static OverlayCanvasService instance = null;

        private void Awake()
        {
            instance = this;
            transform.position = Vector3.zero;
            transform.rotation = Quaternion.identity;
        }

        private void OnDestroy()
        {
            // Clears the static only if this is still the registered instance, so destroying an
            // older one keeps the newer registration.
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

    }
}
