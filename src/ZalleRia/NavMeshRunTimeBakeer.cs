/*
 * Builds navigation meshes at runtime for a set of NavMeshSurface components, filled from children
 * when the array is left empty. With BakeOnAwake set, it bakes on each enable and again in Start,
 * after the child lookup.
 */
using UnityEngine;
using UnityEngine.AI;

namespace ZalleRia {
    public class NavMeshRunTimeBakeer : MonoBehaviour {
        public NavMeshSurface[] navMeshSurfaces;
        public bool BakeOnAwake = true;

        private void OnEnable() {
            if (BakeOnAwake) buildNavMesh();
        }
        private void Start() {
            if (navMeshSurfaces.Length == 0)
                navMeshSurfaces = GetComponentsInChildren<NavMeshSurface>(true);

            if (BakeOnAwake) buildNavMesh();
        }

        /// <summary>
        /// An index of -1 builds every surface; a larger index builds just that surface when below
        /// the array length, otherwise it only logs a message.
        /// </summary>
        public void buildNavMesh(int index = -1) {
            if (index == -1) {
                if (navMeshSurfaces.Length > 0) {
                    for (int i = 0; i < navMeshSurfaces.Length; i++) {
                        navMeshSurfaces[i].BuildNavMesh();
                    }
                } else {
                    Debug.Log(transform.name + " has no Navmesh Surfaces!!!");
                }

            } else if (index < navMeshSurfaces.Length) {
                navMeshSurfaces[index].BuildNavMesh();
            } else {
                Debug.Log(transform.name + " has no Navmesh Surfaces!!!");
            }

        }
    }
}
