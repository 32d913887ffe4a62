/*
 * On Start, hooks into the active micro-action. On the first right-button press, it unsubscribes,
 * marks the action successful, cleans up and destroys its own object.
 */
using UnityEngine;
using GameplayActions;

public class TrueReconLogic : MonoBehaviour {

    MicroActionController MAC;
    MicroActionLogic myMal;

    void Start()
    {
        MAC = FindObjectOfType<MicroActionController>();
        myMal = MAC.ActiveMAL;
        myMal.RightInputButton += Confirm;
        myMal.OtherTiedObject = this.gameObject;
    }

    void Confirm()
    {
        myMal.RightInputButton -= Confirm;
        Debug.Log("Recon win!!");
        myMal.ActionSuccess = true;
        myMal.CleanUp();
        Destroy(gameObject);
    }
   
}
