using UnityEngine;


/// <summary>
/// Empty scene component with no behavior.
/// </summary>
public class Attack_Scene : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
