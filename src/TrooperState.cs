using UnityEngine;


/// <summary>
/// Status display: battery is shown by the pip's x scale and signal by an RSSI sprite, or the
/// offline sprite when no connection is open.
/// </summary>
public class TrooperState : MonoBehaviour {

    public Sprite offline;
    public Sprite[] rssi;
    public Transform pip;
    public SpriteRenderer sr;

    // Use this for initialization
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        // Without video there is no sensor data, so the previous display is kept.
        if (!VideoService.Available)
        {
            return;
        }
        VideoService.SensorData sensors = VideoService.Sensors();

        Vector3 scale = this.pip.localScale;
        // Voltage times 0.2 sets the width, so a voltage of 5 gives a scale of 1.0. A floor of
        // 0.01 keeps the pip visible.
        scale.x = (20.0f * sensors.voltage) / 100;
        if (scale.x < 0.01f)
        {
            scale.x = 0.01f;
        }
        this.pip.localScale = scale;

        if (ZalleRia.ServerService.ConnectionCount > 0)
        {
            // rssi is 0 or below; the bar uses HelpControl's signal levels (below 40, 61, 71, 80 in
            // absolute value give 4, 3, 2, 1 bars, else 0) and is then clamped into the sprite array.
            int level = Mathf.Abs(sensors.rssi);
            int bar = level < 40 ? 4 : level < 61 ? 3 : level < 71 ? 2 : level < 80 ? 1 : 0;
            if (bar < 0)
            {
                bar = 0;
            }
            else if (bar > this.rssi.Length - 1)
            {
                bar = this.rssi.Length - 1;
            }
            this.sr.sprite = this.rssi[bar];
        }
        else
        {
            this.sr.sprite = this.offline;
        }
	}
}
