/*
 * Initializes the assigned MobileInputSO on Awake and updates it once per frame.
 */
using ZalleRia;
using UnityEngine;

public class InputServiceMobile : MonoBehaviour {
    public MobileInputSO ControlerInput;

    void Awake(){
        ControlerInput.Initialize();
    }
    public void Update() {
        ControlerInput.UpdateController();
    }
}
