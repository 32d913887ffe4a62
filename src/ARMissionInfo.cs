using UnityEngine;

/// <summary>
/// No fields and no logic, so attaching this component changes nothing at run time.
/// </summary>
public class ARMissionInfo : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
