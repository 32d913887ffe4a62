/*
 * In the editor, each inspector change clamps the local position on every enabled axis to the
 * range Mins..Maxs and sets every disabled axis to zero.
 */
using UnityEngine;
namespace ZalleRia
{
    public class MovementAxisConstraint : MonoBehaviour
    {
        public bool PosX, PosY, PosZ;
        public Vector3 Maxs = Vector3.zero, Mins = Vector3.zero;

        void OnValidate()
        {
            Vector3 tmp = transform.localPosition;
            if (PosX)
            {

                // Example: Mins.x -1, Maxs.x 2 and x 3.5 give 2. With both limits left at their
                // default of zero, an enabled axis is pinned to 0.
                tmp.x = Mathf.Clamp(tmp.x, Mins.x, Maxs.x);

            }
            else
            {
                tmp.x = 0;
            }
            if (PosY)
            {
                tmp.y = Mathf.Clamp(tmp.y, Mins.y, Maxs.y);

            }
            else
            {
                tmp.y = 0;
            }
            if (PosZ)
            {
                tmp.z = Mathf.Clamp(tmp.z, Mins.z, Maxs.z);
            }
            else
            {
                tmp.z = 0;
            }
            transform.localPosition = tmp;
        }
    }
}
