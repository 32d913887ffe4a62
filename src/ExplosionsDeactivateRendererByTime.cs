/*
 * Shows the renderer each time the object is enabled and hides it TimeDelay seconds later through
 * a delayed Invoke.
 */
using UnityEngine;

public class ExplosionsDeactivateRendererByTime : MonoBehaviour
{
    Renderer rend;
    public float TimeDelay = 1f;
    void Awake()
    {
        rend = GetComponent<Renderer>();
    }
    void DeactivateRenderer()
    {
        rend.enabled = false;
    }
    void OnEnable()
    {
        rend.enabled = true;
        Invoke("DeactivateRenderer", TimeDelay);
    }
}
