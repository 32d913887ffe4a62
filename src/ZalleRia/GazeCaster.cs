/*
 * Each frame, sweeps a sphere of radius along the object's forward for distance units on
 * GazeInteractionLayer, triggers included, and calls Gazed on each hit with an IGazeable
 * component.
 */
using UnityEngine;

namespace ZalleRia
{
    public class GazeCaster : MonoBehaviour
    {

        public LayerMask GazeInteractionLayer;

        public float radius = 2;

        public float distance = 20;

        private void Update()
        {
            RaycastHit[] Layeredhits = Physics.SphereCastAll(transform.position, radius, transform.forward, 
                distance,
                GazeInteractionLayer, QueryTriggerInteraction.Collide);

            for (int i = 0; i < Layeredhits.Length; i++)
            {
                IGazeable CastGazeable = 
                    Layeredhits[i].collider.gameObject.GetComponent<IGazeable>();

                // Gazed repeats every frame while the object stays in the sweep.
                if(CastGazeable != null)
                {
                    CastGazeable.Gazed();
                }
            }
        }
    }
}
