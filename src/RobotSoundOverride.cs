using UnityEngine;

/// <summary>
/// Only its presence on an object matters; the class holds no data or behaviour.
/// </summary>
public class RobotSoundOverride : MonoBehaviour {

    //This component exists to prefvent LevelBuilder from auto assigning a soundposition

}
