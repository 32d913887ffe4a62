/*
 * Drives the face-scan step of ID registration. Start looks up the IDReg_Main and IDReg_Video
 * components and pushes a short motor script. OnScanButton stops the video, registers for a
 * WAIT_TRAIN reply and pushes a script that plays a prompt and requests training with TrainTime
 * and IndexID. The reply callback reads a result byte. On 1 it copies the current video frame into
 * the selected user's slot on IDReg_Main and saves, and on any other value it restarts the video
 * and shows the fail popup. OnBackButton, also reached from the Update timeout, cancels the
 * listener, stops the video and starts _Disable, which swaps the panels back after three seconds.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IDReg_LineupPanel : MonoBehaviour
{
    [SerializeField] private GameObject _Root2D_Background      = null;
    [SerializeField] private GameObject _IDReg_Main             = null;
    [SerializeField] private GameObject _IDReg_Video            = null;
    [SerializeField] private GameObject _BackButton             = null;
    [SerializeField] private RawImage _VideobufferImage         = null;
    [SerializeField] private Texture2D _TestTexture_1           = null;
    [SerializeField] private Texture2D _TestTexture_2           = null;
    [SerializeField] private GameObject _FailPopupPanel         = null;

    /// <summary>
    /// Component references resolved in Start. GetFaceId and the reply callback dereference
    /// _IDRegMain without a check.
    /// </summary>
    private IDReg_Video _IDRegVideo         = null;
    private IDReg_Main _IDRegMain           = null;
    public int IndexID;

    /// <summary>
    /// Listening state is shared by listenForCallback, its reply callback, the Update timeout and
    /// OnBackButton. cbListening is the handle later passed to Cancel.
    /// </summary>
    bool bListeningForCallback              = false;
    float timeStartedListening              = 0;
    ZalleRia.ServerService.Callback cbListening;

    /// <summary>
    /// Set while a scan is pending so OnScanButton ignores further taps. It is cleared by
    /// OnBackButton and by the reply callback.
    /// </summary>
    private bool is_training                = false;
    /// <summary>
    /// TrainTime is in milliseconds. It is sent unchanged in the WAIT_TRAIN line and divided by
    /// 1000 for the Update timeout, so 10000 gives 10 seconds.
    /// </summary>
    public int TrainTime = 10000;

    // Use this for initialization
    void Start()
    {
        _IDRegMain = _IDReg_Main.GetComponent<IDReg_Main>();
        // A missing component only deactivates the panel. Start still runs to the end and pushes
        // its script.
        if (_IDRegMain ==null)
        {
            Debug.Log("Can't get _IDReg_Main");
            this.gameObject.SetActive(false);
        }

        _IDRegVideo = _IDReg_Video.GetComponent<IDReg_Video>();
        if (_IDRegVideo == null)
        {
            Debug.Log("Can't get _IDRegVideo");
            this.gameObject.SetActive(false);
        }
        
        // The script is a set of newline-separated command lines, pushed as one string.
        string json = string.Empty;
        json += "LABEL BEGIN\n";
        json += "WAIT_WAV\n";
        json += "MOVE_MOTOR HEAD_UD 100 200\n";
        json += "DELAY 500\n";
        PushService.Push(json);
    }

    // Update is called once per frame
    void Update()
    {
        // Timeout
        if (bListeningForCallback && Time.realtimeSinceStartup - timeStartedListening >= TrainTime / 1000f)
        {
            // Timeout example: listening began at 5.0 s with TrainTime 10000, so the panel closes
            // at 15.0 s if no reply has arrived.
            OnBackButton();
        }
    }

    void OnEnable()
    {
        // OnBackButton hides the back button before the panel deactivates, so it is shown again on
        // every enable.
        _BackButton.SetActive(true);
    }

    public void OnBackButton()
    {
        is_training = false;

        // Stop listening
        if (bListeningForCallback)
        {
            // The flag is cleared first so Update stops checking the timeout. The pending receive
            // is then cancelled and its handle dropped.
            bListeningForCallback = false;
            ZalleRia.ServerService.Cancel(cbListening);
            cbListening = null;
        }

        IDReg_Video.StopVideo();
        _BackButton.SetActive(false);
        // The string must match the coroutine method's name exactly.
        StartCoroutine("_Disable");

        return;
    }

    private void listenForCallback()
    {
        // The start time is reset even when already listening. A repeated call therefore extends
        // the timeout without registering a second receive.
        timeStartedListening = Time.realtimeSinceStartup;

        if (bListeningForCallback)
        {
            return;
        }

        // The callback first clears all listening state and cancels its own handle, and only then
        // acts on the result. This leaves no listener pending whichever branch runs.
        cbListening = ZalleRia.ServerService.Receive((ushort)ActionCompilerCommand.Cmd.WAIT_TRAIN,
                                                      string.Empty,  (ZalleRia.ServerService.Callback c) =>
        {
            is_training = false;
            bListeningForCallback = false;
            ZalleRia.ServerService.Cancel(cbListening);
            cbListening = null;
            // The byte at offset 6 of the reply buffer is taken as the result. Only 1 counts as
            // success.
            byte result = c.buffer[6];
            {
                Debug.Log("GOT WAIT_TRAIN COMMAND: " + result.ToString());
                if (result == 1)
                {
                    // The `as` cast yields null for a texture that is not a Texture2D. GetFaceId
                    // then builds its placeholder image instead.
                    if (_VideobufferImage != null && _VideobufferImage.texture != null)
                    {
                        GetFaceId(_VideobufferImage.texture as Texture2D);
                    }
                    OnBackButton();
                }
                else
                {
                    // On failure the panel stays open and the video resumes. is_training is
                    // already false, so the scan can be tried again.
                    IDReg_Video.StartVideo();
                    _FailPopupPanel.SetActive(true);
                }
            }});
        bListeningForCallback = true;
    }

    public void OnScanButton()
    {
        if (is_training == true)
        {
            return;
        }
        is_training = true;

        SoundService.Play("GenericButton");
        // The video stays stopped for the whole scan and is restarted here only by a failed
        // result.
        IDReg_Video.StopVideo();

        // The receive is registered before the script that asks for training is pushed.
        listenForCallback();



        string json = string.Empty;
        json += "LABEL BEGIN\n";
        json += "WAV SWS_SM_scan_holdstill\n";
        json += "WAIT_WAV\n";
        // Example line: with TrainTime 10000 and IndexID 3 this appends "WAIT_TRAIN 10000 3".
        json += "WAIT_TRAIN " + TrainTime.ToString() +" " + IndexID.ToString() +"\n";
        PushService.Push(json);
    }

    IEnumerator _Disable()
    {
        // The three-second wait runs before the main view is restored and this panel deactivates.
        yield return new WaitForSeconds(3.0f);
        _Root2D_Background.SetActive(true);
        _IDReg_Main.SetActive(true);
        _IDReg_Video.SetActive(false);
        this.gameObject.SetActive(false);
    }

    /// <summary>
    /// Copies the frame into a new ARGB32 texture and wraps it in a sprite for the slot of the
    /// selected user type. It then marks that slot filled, sets iSaveIndex to the slot number from
    /// 1 to 4 and calls SaveIdData.
    /// </summary>
    public void GetFaceId(Texture2D _textureRGBA)
    {
        if (_textureRGBA == null)
        {
            // The null-input placeholder is 640x480. Rows 10 to 469 are filled blue first, then a
            // 10-pixel yellow border is drawn over the bottom, top, left and right edges.
            _textureRGBA = new Texture2D(640, 480, TextureFormat.ARGB32, false);

            for (int i = 0; i < _textureRGBA.width; i++)
            {
                for (int j = 10; j < _textureRGBA.height - 10; j++)
                {
                    _textureRGBA.SetPixel(i, j, Color.blue);
                }
            }

            for (int i = 0; i < _textureRGBA.width; i++)
            {
                for (int j = 0; j < 10; j++)
                {
                    _textureRGBA.SetPixel(i, j, Color.yellow);
                }
            }

            for (int i = 0; i < _textureRGBA.width; i++)
            {
                for (int j = _textureRGBA.height - 10; j < _textureRGBA.height; j++)
                {
                    _textureRGBA.SetPixel(i, j, Color.yellow);
                }
            }

            for (int i = 0; i < 10; i++)
            {
                for (int j = 0; j < _textureRGBA.height; j++)
                {
                    _textureRGBA.SetPixel(i, j, Color.yellow);
                }
            }

            for (int i = _textureRGBA.width - 10; i < _textureRGBA.width; i++)
            {
                for (int j = 0; j < _textureRGBA.height; j++)
                {
                    _textureRGBA.SetPixel(i, j, Color.yellow);
                }
            }
            _textureRGBA.Apply();
        }

        int Width = _textureRGBA.width;
        int Height = _textureRGBA.height;
        // The sprite is built on its own copy, so it keeps these pixels when the source texture
        // changes later.
        Texture2D textureRGBA = new Texture2D(Width, Height, TextureFormat.ARGB32, false);
        Color[] tempColor = _textureRGBA.GetPixels();
        textureRGBA.SetPixels(tempColor);
        textureRGBA.Apply();

        // A user type other than these four leaves every slot and iSaveIndex unchanged, but
        // SaveIdData still runs.
        if (_IDRegMain.CurrentUserSellected == UserIDType.COMMANDER)
        {
            // The pivot is centred at 100 pixels per unit, so a 640x480 frame gives a sprite 6.4
            // by 4.8 units.
            _IDRegMain.Image1.sprite = Sprite.Create(textureRGBA, new Rect(0, 0, textureRGBA.width, textureRGBA.height), new Vector2(0.5f, 0.5f), 100.0f);
            _IDRegMain.ID1 = true;
            _IDRegMain.iSaveIndex = 1;
        }
        else if (_IDRegMain.CurrentUserSellected == UserIDType.CAPTAIN)
        {
            _IDRegMain.Image2.sprite = Sprite.Create(textureRGBA, new Rect(0, 0, textureRGBA.width, textureRGBA.height), new Vector2(0.5f, 0.5f), 100.0f);
            _IDRegMain.ID2 = true;
            _IDRegMain.iSaveIndex = 2;
        }
        else if (_IDRegMain.CurrentUserSellected == UserIDType.LIEUTENANT)
        {
            _IDRegMain.Image3.sprite = Sprite.Create(textureRGBA, new Rect(0, 0, textureRGBA.width, textureRGBA.height), new Vector2(0.5f, 0.5f), 100.0f);
            _IDRegMain.ID3 = true;
            _IDRegMain.iSaveIndex = 3;
        }
        else if (_IDRegMain.CurrentUserSellected == UserIDType.SCUM)
        {
            _IDRegMain.Image4.sprite = Sprite.Create(textureRGBA, new Rect(0, 0, textureRGBA.width, textureRGBA.height), new Vector2(0.5f, 0.5f), 100.0f);
            _IDRegMain.ID4 = true;
            _IDRegMain.iSaveIndex = 4;
        }

        _IDRegMain.SaveIdData();
    }

    /// <summary>
    /// Overwrites every pixel of the texture with white and uploads the result with Apply.
    /// </summary>
    private void ClearTexture(Texture2D _texture)
    {
        Color[] tempColor = _texture.GetPixels();
        for (int i = 0; i < tempColor.Length; i ++)
        {
            tempColor[i] = Color.white;
        }
        _texture.SetPixels(tempColor);
        _texture.Apply();
    }
}
