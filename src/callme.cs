using UnityEngine;

public class callme : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// Only writes a log line; takes no arguments and changes no state.
    /// </summary>
    public void AAABBB() {
        Debug.Log("Call Me");
    }


}
