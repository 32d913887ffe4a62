/*
 * Shape assets pick a spawn point and, through the ref direction, the flight direction; the
 * emitter passes its position and a local forward and applies its own rotation afterwards.
 */
using UnityEngine;
using ZalleRia;

public abstract class ParticleShape : ScriptableObject
{

    public abstract Vector3 SpawnInShape(Vector3 originPoint, ref Vector3 Fwd , SO_ParticleShapeValues shapeValues);

}




namespace ZalleRia
{
    [CreateAssetMenuAttribute(menuName = "ZalleRia/CORE/FX/SOParticlelShape/Cone")]
    public class SO_Particle_Cone : ParticleShape
    {
        public override Vector3 SpawnInShape(Vector3 originPoint,ref Vector3 Fwd, SO_ParticleShapeValues shapeValues)
        {
                // Aims at a random point within radius of a disc range ahead, so range 1 and
                // radius 1 spread directions up to 45 degrees; the origin itself is returned
                // unchanged.
                Vector3 rDIR = originPoint + Fwd * shapeValues.range;
                rDIR += (Vector3)(Random.insideUnitCircle * shapeValues.radius);
                Fwd = (rDIR - originPoint).normalized;
            return originPoint;
        }
    }

    [CreateAssetMenuAttribute(menuName = "ZalleRia/CORE/FX/SOParticlelShape/Plane")]
    public class SO_ParticleShape_Plane : ParticleShape
    {
        public Vector3 UP = new Vector3(-90,0,0);

        public override Vector3 SpawnInShape(Vector3 originPoint, ref Vector3 Fwd, SO_ParticleShapeValues shapeValues)
        {
            // With the default UP the forward direction becomes up.
            Fwd = Quaternion.Euler(UP) * Fwd;

            // The spawn point is uniform over an Xrange by Yrange rectangle in the XZ plane,
            // centred on the origin, at the origin's height.
            return new Vector3(originPoint.x - shapeValues.Xrange/2f + Random.Range(0, shapeValues.Xrange), originPoint.y, originPoint.z - shapeValues.Yrange/2f + Random.Range(0, shapeValues.Yrange));
        }
    }

    [CreateAssetMenuAttribute(menuName = "ZalleRia/CORE/FX/SOParticlelShape/Sphere")]
    public class SO_ParticleShape_Sphere : ParticleShape
    {
        public override Vector3 SpawnInShape(Vector3 originPoint, ref Vector3 Fwd, SO_ParticleShapeValues shapeValues)
        {
            return originPoint += Random.insideUnitSphere * shapeValues.radius;
        }

    }

}
