using UnityEngine;

/// <summary>
/// Empty component with no per-frame behaviour.
/// </summary>
public class Identify_Scene : MonoBehaviour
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
