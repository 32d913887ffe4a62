// Stand-ins for the visual-effect packages the project uses: LightningBoltScript (a lightning
// effect switched to manual mode) and EffectSettings (an effect's collision hook). They only hold
// what the project sets.
using UnityEngine;

public class LightningBoltScript : MonoBehaviour
{
    public bool ManualMode;
}

public class CollisionInfo
{
}

public class EffectSettings : MonoBehaviour
{
    public int collisions;

    public void OnCollisionHandler(CollisionInfo collisionInfo)
    {
        collisions++;
    }
}
