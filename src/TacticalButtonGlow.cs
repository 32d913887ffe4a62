using UnityEngine;

/// <summary>
/// Thin wrapper that plays the glow animations on this object.
/// </summary>
public class TacticalButtonGlow : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void glow()
    {
        BlingMaster.PlayBling("TacticalButtonGlow", this.gameObject);
    }
    public void on()
    {
        BlingMaster.PlayBling("TacticalButtonGlowOn", this.gameObject);
    }
    public void off()
    {
        BlingMaster.PlayBling("TacticalButtonGlowOff", this.gameObject);
    }

}
