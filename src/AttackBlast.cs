/*
 * Moves a blast object in a straight line at a fixed speed each frame and destroys it once it has
 * covered distToMove; addBlasterQuad sets all three public values.
 */
using UnityEngine;

public class AttackBlast : MonoBehaviour
{
    public float velocity;
    public Vector3 direction;
    public float distToMove;
    float distMoved;

    void Start()
    {
        distMoved = 0;
    }

    void Update()
    {
        float fx = Time.deltaTime * velocity * direction.x;
        float fy = Time.deltaTime * velocity * direction.y;
        float fz = Time.deltaTime * velocity * direction.z;

        Vector3 vPos = transform.position;
        transform.position = new Vector3( vPos.x + fx, vPos.y + fy, vPos.z + fz );

        // The step length equals deltaTime times velocity when direction is unit length.
        float fMagnitude = Mathf.Sqrt( fx * fx + fy * fy + fz * fz );
        distMoved += fMagnitude;

        if( distMoved >= distToMove )
        {
            DestroyObject( gameObject );
        }
    }
}
