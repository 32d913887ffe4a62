/*
 * Shows one firmware item's version state and the progress of a file download as a horizontally
 * scaled bar plus one of three icons. Download stores the URL, save path and callback in fields
 * and starts the _download coroutine, which sets Progress each frame. The Progress setter both
 * resizes the bar and picks the icon. The stored callback gets true only after the bytes are
 * written to the save path, and false on an empty URL or a request error.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using System.IO;
using System;

public class DownloadMeter : MonoBehaviour
{

    int progress;
    public  GameObject pip;
    public GameObject pipBackground;
    public Text title;
    public Text title_info;

    public GameObject ok;
    public GameObject cancel;
    public GameObject upArrow;

    string url = string.Empty;
    string savepath = string.Empty;

    Action<bool> callback;
    SpriteRenderer pipeSpriteRender;
    SpriteRenderer pipeBackgroundSpriteRender;


    /// <summary>
    /// Setting Progress to 0 shows the up arrow, so the three icons are hidden afterwards and the
    /// meter starts with none visible.
    /// </summary>
    void Start () {
        Progress = 0;
        pipeSpriteRender = pip.GetComponent<SpriteRenderer>();
        pipeBackgroundSpriteRender = pipBackground.GetComponent<SpriteRenderer>();
        ok.SetActive(false);
        cancel.SetActive(false);
        upArrow.SetActive(false);
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public void refresh(FirmwareItem f)
    {
        title.text = LocalService.Text(f.name);
        title_info.text = f.cloud_version.ToString() + " : " + f.device_version.ToString() + " : " + f.robot_version.ToString();
        // Example: cloud 3, device 3, robot 2 shows the up arrow; cloud 3, device 2, robot 2 shows
        // cancel; equal cloud and robot versions show done.
        if (f.cloud_version == f.robot_version) ShowDoneIcon();
        else if (f.cloud_version == f.device_version && f.robot_version < f.cloud_version) ShowDownloadingIcon();
        else ShowCancelIcon();
    }

    public void Red()
    {
        pipeBackgroundSpriteRender.color = Color.white;
        pipeSpriteRender.color = Color.green;
    }

    public int Progress {
        get { return progress;}
        set {
            progress = value;
            Vector3 s = pip.transform.localScale;
            // Maps 0-100 to an x scale of 0-94, so 50 gives 47. Values of 100 and above show the
            // done icon, and all others show the up arrow.
            if (progress < 1)
            {
                s.x = 0;
                ShowDownloadingIcon();
            }
            else if (progress >= 100)
            {

                s.x = 94.0f; // default scale
                ShowDoneIcon();
            }
            else {
                s.x = progress * 94.0f / 100.0f; // default scale
                ShowDownloadingIcon();
            }
            pip.transform.localScale = s;
        }
    }

    void save(byte[] b)
    {
        File.WriteAllBytes(savepath, b);
    }

    IEnumerator _download()
    {
        var www = new WWW(url);
        while (!www.isDone) {
            Progress = (int)(www.progress * 100);
            yield return null;
        }

        // On error nothing is saved, and Progress keeps its last polled value.
        if (!string.IsNullOrEmpty(www.error))
        {
            Debug.Log(www.error);
            if (callback!=null) callback(false);
        }
        else
        {
            Progress = 100;
            // If the write throws, the coroutine stops and callback(true) is never reached.
            save(www.bytes);
            if (callback != null) callback(true);
        }

    }

    void ShowDownloadingIcon()
    {
        ok.SetActive(false);
        cancel.SetActive(false);
        upArrow.SetActive(true);
    }

    void ShowDoneIcon()
    {
        ok.SetActive(true);
        cancel.SetActive(false);
        upArrow.SetActive(false);
    }

    void ShowCancelIcon()
    {
        ok.SetActive(false);
        cancel.SetActive(true);
        upArrow.SetActive(false);
    }

    /// <summary>
    /// savepath and callback are read only when the download finishes. A second call before then
    /// changes where the first download is saved and which callback it reports to.
    /// </summary>
    public void Download(string url_, string savepath_, Color color, Action<bool> callback_)
    {
        callback = callback_;
        savepath = savepath_;
        url = url_;

        pipeSpriteRender.color = color;

        // The background is black behind a white bar and white behind any other colour, so the bar
        // stays visible.
        if (pipeSpriteRender.color == Color.white)
        {
            pipeBackgroundSpriteRender.color = Color.black;
        }
        else
        {
            pipeBackgroundSpriteRender.color = Color.white;
        }

        if (string.IsNullOrEmpty(url))
        {
            if (callback != null) callback(false);
            return;
        }
        StartCoroutine(_download());
    }
}
