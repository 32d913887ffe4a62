using UnityEngine;


public class AR_IdentityTarget : MonoBehaviour
{

    //the ident GAme to check against

    public AR_IdentIfy identIfy;


    /// <summary>
    /// Registering in Awake means the target is hidden before the game's Start runs, if the game is
    /// active.
    /// </summary>
    void Awake()
    {

        //send of to the ball game and register me
        if (identIfy != null)
        {
            identIfy.RegistorTarget(this.gameObject);
        }
    }
}
