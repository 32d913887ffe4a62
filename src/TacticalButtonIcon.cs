/*
 * Caches the SpriteRenderer in Awake. show sets the sprite and plays the icon show bling, while
 * hide plays only the hide bling and leaves the sprite in place.
 */
using UnityEngine;

public class TacticalButtonIcon : MonoBehaviour
{

    SpriteRenderer sr;
    // Use this for initialization
    void Awake()
    {
        this.sr = this.GetComponent<SpriteRenderer>();
    }

    public void show(Sprite sprite)
    {
        this.sr.sprite = sprite;
        BlingMaster.PlayBling("TacticalIconShow", this.gameObject);
    }

    public void hide()
    {
        BlingMaster.PlayBling("TacticalIconHide", this.gameObject);
    }
}
