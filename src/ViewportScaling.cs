/*
 * Switches an inset camera between a small corner viewport and a central one, and reroutes the UI
 * to match. Start resolves the camera and canvases, hides the contextual menu canvas and sends the
 * inset to the corner. MoveToCenter and MoveToCorner set the camera aspect and start coroutines
 * that move the camera rect toward the target, then set it exactly. Each then swaps which camera
 * the two canvases use, which ForcedButtonCaster casts and the main camera's far clip plane.
 * SetInsetCameraState enables the camera and reveals the hidden canvas.
 */
using UnityEngine;
using System.Collections;

public class ViewportScaling : MonoBehaviour {
    
    public GameObject Visor;
    public Rect RectCenter;
    public Rect RectCorner;

    [SerializeField]
    private Canvas _ContextualMenuCanvas;
    [SerializeField]
    private Canvas _TacticalCanvas;
    [SerializeField]
    private RectTransform _CameraCornerFrame;
    [SerializeField]
    private UnityEngine.UI.CanvasScaler _CanvasScaler;
    [SerializeField]
    private GameObject _HelpButton;

    public Camera InsetCamera;

    ForcedButtonCaster ForcedButtonCaster_MainCamera;
    ForcedButtonCaster ForcedButtonCaster_InsetCamera;

    public float TransitionSpeed= 1.0f;


    /// <summary>
    /// Falls back to a Camera on this object, then to objects named ContextualMenuCanvas and
    /// InsetWorldSpaceCanvas for the canvases.
    /// </summary>
    void Start () {

        if (InsetCamera == null)
        {
            InsetCamera = GetComponent<Camera>();
            if (InsetCamera == null)
            {
                Debug.Log("No Camera reference in:" + name);
                enabled = false;
            }
        }
        // The inset stays hidden until SetInsetCameraState turns it on.
        InsetCamera.enabled = false;		
        ForcedButtonCaster_InsetCamera = InsetCamera.gameObject.GetComponent<ForcedButtonCaster>();
        ForcedButtonCaster_MainCamera = Camera.main.gameObject.GetComponent<ForcedButtonCaster>();

        if (_ContextualMenuCanvas == null)
        {
            var MyCanvasObj = GameObject.Find("ContextualMenuCanvas");
            if (MyCanvasObj)
            {
                _ContextualMenuCanvas = MyCanvasObj.GetComponent<Canvas>();
            }

            if (_ContextualMenuCanvas == null)
            {
                Debug.Log("No ContextualMenuCanvas on" + name);
                enabled = false;
            }
        }
        if (_TacticalCanvas == null)
        {
            var MyCanvasObj = GameObject.Find("InsetWorldSpaceCanvas");
            if (MyCanvasObj)
            {
                _TacticalCanvas = MyCanvasObj.GetComponent<Canvas>();
            }

            if (_TacticalCanvas == null)
            {
                Debug.Log("No TacticalCanvas on" + name);
                enabled = false;
            }
        }        
        
        // Turn it off in Start so I turn it on once contextMenu data is loded
        _ContextualMenuCanvas.gameObject.SetActive(false);

		// Calculate Corner Rects (based on CameraCornerFrame settings)
		float Width = Screen.width;
		float Height = Screen.height;
		float invScreenResolution = Width / Height;

		float CornerCameraFrameCalc = 1536 * invScreenResolution - (Mathf.Abs(_CameraCornerFrame.anchoredPosition.x) + Mathf.Abs(_CameraCornerFrame.sizeDelta.x));
		float ViewPortOffsetX = CornerCameraFrameCalc * Screen.width / (1536 * invScreenResolution);
		float CornerCameraFrameCalcY = 1536 - (Mathf.Abs(_CameraCornerFrame.anchoredPosition.y)+ Mathf.Abs(_CameraCornerFrame.sizeDelta.y));
		
		float ViewPortSizeX = Mathf.Abs(_CameraCornerFrame.sizeDelta.x) / Screen.width;
		float ViewPortSizeX2 = Mathf.Abs(_CameraCornerFrame.sizeDelta.x) * Screen.width / (1536 * invScreenResolution);

		float ViewPortSizeY = Mathf.Abs(_CameraCornerFrame.sizeDelta.y) / (1536);

		// Applies the corner layout with the main camera's caster enabled.
		MoveToCorner(true);
	}

    /// <summary>
    /// DeltaRatio measures how far the screen aspect exceeds 4:3, and Lerp clamps it to 0..1. At
    /// 16:9 it is about 0.444, which gives a visor scale of about 1.156 by 0.911.
    /// </summary>
    IEnumerator _MoveToCenter()
    {
        _HelpButton.SetActive(false);
        float DeltaRatio = (float)Screen.width / (float)Screen.height - 1.333f;
        float xScaleMod = Mathf.Lerp(1.0f, 1.35f, DeltaRatio);
        float yScaleMod = Mathf.Lerp(1.0f, 0.8f, DeltaRatio);

        Visor.transform.localScale = new Vector3(xScaleMod, yScaleMod, 1.0f);

        // Position moves by deltaTime*TransitionSpeed per frame while size uses TransitionSpeed
        // directly, so at the default 1.0 the size reaches the target in one step. The loop runs
        // only while the current size magnitude exceeds the target's by more than 0.05.
        while (InsetCamera.rect.size.magnitude - RectCenter.size.magnitude > 0.05f)
        {
				
            InsetCamera.rect = new Rect(Vector2.Lerp(InsetCamera.rect.position, RectCenter.position, Time.deltaTime * TransitionSpeed), Vector2.Lerp(InsetCamera.rect.size, RectCenter.size, TransitionSpeed));
            yield return null;
        }
        // After the snap, UI rendering and button casting move to the inset camera, and a 0.5 far
        // clip plane cuts the main camera's view to almost nothing.
        InsetCamera.rect = RectCenter;
        _ContextualMenuCanvas.worldCamera = InsetCamera;
        _TacticalCanvas.worldCamera = InsetCamera;
        ForcedButtonCaster_InsetCamera.castingEnabled = true;
        Camera.main.farClipPlane = 0.5f;
        ForcedButtonCaster_MainCamera.castingEnabled = false;
    }

    IEnumerator _MoveToCorner(bool CasterOn)
    {
        _HelpButton.SetActive(true);
        float DeltaRatio = (float)Screen.width / (float)Screen.height - 1.333f;
        // Scale falls from 0.4 at 4:3 toward 0.3, and at 16:9 it is about 0.356.
        float ScaleMod = Mathf.Lerp(0.4f, 0.3f, DeltaRatio);
        Visor.transform.localScale = new Vector3(ScaleMod, ScaleMod, 1.0f);

        while (InsetCamera.rect.size.magnitude - RectCorner.size.magnitude > 0.05f)
        {
				
            InsetCamera.rect = new Rect(Vector2.Lerp(InsetCamera.rect.position, RectCorner.position, Time.deltaTime * TransitionSpeed), Vector2.Lerp(InsetCamera.rect.size, RectCorner.size, TransitionSpeed));
            yield return null;
        }
        // Restores the main camera's 750 far clip and hands both canvases back to it; its caster
        // follows CasterOn.
        InsetCamera.rect = RectCorner;
        ForcedButtonCaster_InsetCamera.castingEnabled = false;
        Camera.main.farClipPlane = 750.0f;
        _ContextualMenuCanvas.worldCamera = Camera.main;
        _TacticalCanvas.worldCamera = Camera.main;
        ForcedButtonCaster_MainCamera.castingEnabled = CasterOn;
    }

    /// <summary>
    /// Besides toggling the camera, this always activates the contextual menu canvas that Start
    /// hid.
    /// </summary>
    public void SetInsetCameraState(bool _enable)
    {
        InsetCamera.enabled = _enable;
        _ContextualMenuCanvas.gameObject.SetActive(true);
    }

    public void MoveToCenter()
    {
        // The centered view uses the screen's aspect, while MoveToCorner fixes it at 1.333.
        InsetCamera.aspect = (float)Screen.width / (float)Screen.height;

        StartCoroutine(_MoveToCenter());
    }

    public void MoveToCorner(bool CasterOn = true)
    {
        InsetCamera.aspect = 1.333f;
			
        StartCoroutine(_MoveToCorner(CasterOn));
    }

}
