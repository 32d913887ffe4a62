/*
 * Animates a title by growing its vertical scale from 0 to 1 over duration seconds after show.
 * When the time is up it snaps y to exactly 1. hide only plays a bling on the object.
 */
using UnityEngine;

public class LongButtonTitle : MonoBehaviour
{

    /// <summary>
    /// Holds the realtime at which show was called. A value of 0 means no animation is running.
    /// </summary>
    float timer = 0f;
    public float duration = 0.3f;

    // Use this for initialization
    void Start ()
    {
        
    }
	
	// Update is called once per frame
	void Update ()
    {
		if(this.timer > 0)
        {
            // t is the elapsed fraction of duration. For example, 0.15 s into 0.3 s gives t 0.5
            // and a y scale of 0.5.
            float t = (Time.realtimeSinceStartup - this.timer) / this.duration;
            if (t >= 1)
            {
                // Once t reaches 1, y is set to exactly 1 and timer is reset so Update stops
                // animating.
                Vector2 s = transform.localScale;
                s.y = 1;
                transform.localScale = s;
                this.timer = 0;
            }
            else
            {
                Vector2 s = transform.localScale;
                s.y = Mathf.Lerp(0, 1, t);
                transform.localScale = s;
            }
        }
	}

    public void show()
    {
        Vector2 s = transform.localScale;
        s.y = 0;
        transform.localScale = s;
        BlingMaster.PlayBling("LongButtonTitleShow", this.gameObject);
        this.timer = UnityEngine.Time.realtimeSinceStartup;
    }

    public void hide()
    {
        BlingMaster.PlayBling("LongButtonTitleHide", this.gameObject);
    }
}
