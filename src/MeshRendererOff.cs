using UnityEngine;

public class MeshRendererOff : MonoBehaviour
{
    private MeshRenderer m_meshRend;

    // Use this for initialization
    void Start()
    {
        // Hides the mesh while keeping the object active. A MeshRenderer is required on this
        // object.
        m_meshRend = GetComponent<MeshRenderer>();
        // desabilita el componente de mallado
        m_meshRend.enabled = false;
    }
}
