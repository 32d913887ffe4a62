using UnityEngine;

/// <summary>
/// Holds empty hooks only.
/// </summary>
public class AR_SetUp : MonoBehaviour
{

    private void Start()
    {

    }

    // Update is called once per frame
    private void Update()
    {

    }
}
