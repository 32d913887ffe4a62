/*
 * Runs the AR view of one mission tile. Start takes the container's active tile, instantiates its
 * prefab under TileAnchor, builds it from the saved Info and registers for Vuforia tracking
 * events. Update shows a tap marker where a touch ends on a collider. Once the image target has
 * been found, it also spawns fly-bys at random intervals.
 */
using UnityEngine;
using Vuforia;
using ZalleRia;
using UnityEngine.UI;

public class AR_MissioTileARScene : MonoBehaviour, ITrackableEventHandler
{
    public GameObject FingerTapOBJ;
    private CoreAnimationObject FingerTapGraphic;
    public Transform TileAnchor;
    public ARMissionContainer MissionContainerTiles;
    public AR_TileElement.Info ActiveTileInfo;

    public GameObject TileObj;
    public TouchCaster myCaster;
    public GameEvent OnARTargetFound;

    public MobileInputSO MyInput;

    public TrackableBehaviour mTrackableBehaviour;
    public bool SetUpTarget = false;


    public FlyBySystem TileFlyBy;

    private float FlyByTimer;
    private float FlyByInterval;


    private void OnDisable()
    {
        // Info is a struct, so this assignment is what saves value fields changed on
        // ActiveTileInfo, such as ObjectiveIdentified; the arrays are already shared.
        MissionContainerTiles.AR_Tiles[MissionContainerTiles.ActiveIndex].TileInfo = ActiveTileInfo;
    }

    protected virtual void OnDestroy()
    {
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.UnregisterTrackableEventHandler(this);
        }
    }

    public void Start()
    {
        MyInput.Initialize();
        TileObj = MissionContainerTiles.AR_Tiles[MissionContainerTiles.ActiveIndex].tilePrefab;
        // The marker prefab reference is replaced by the instance WorldCanvasService.Add returns;
        // every later use goes through that instance.
        FingerTapOBJ = WorldCanvasService.Add(FingerTapOBJ, Vector3.zero, Quaternion.identity);
        FingerTapGraphic = FingerTapOBJ.GetComponent<CoreAnimationObject>();
        FingerTapGraphic.SetUp(FingerTapOBJ);

        ActiveTileInfo = MissionContainerTiles.AR_Tiles[MissionContainerTiles.ActiveIndex].TileInfo;

        TileObj = Instantiate(TileObj, TileAnchor);
        // The builder receives a struct copy, but its arrays are shared with ActiveTileInfo. It
        // then removes what the saved state says is gone and readies the data tapes.
        TileObj.GetComponent<ARTileBuilder>().TileInfo = ActiveTileInfo;
        TileObj.GetComponent<ARTileBuilder>().buildTile();
        TileFlyBy = TileObj.GetComponentInChildren<FlyBySystem>();
        // Tiles without a FlyBySystem child skip fly-by timing entirely.
        if(TileFlyBy != null)
        {
            SetNewFlyBy();
        }
        if (mTrackableBehaviour)
        {
            mTrackableBehaviour.RegisterTrackableEventHandler(this);
        }
    }

    public void Update()
    {
        MyInput.UpdateController();
        if(MyInput.TouchCount > 0)
        {
            // Only the frame where a touch ends casts a ray, so a drag or hold shows one marker
            // where the finger lifts.
            if(MyInput.ActiveTouch.phase == TouchPhase.Ended)
            {
                RaycastHit newHit = new RaycastHit();
                if (Physics.Raycast(myCaster.CastingCam.ScreenPointToRay(MyInput.ActiveTouch.position), out newHit))
                {
                    Debug.Log("Hit!!");
                    // The marker sits half a unit off the hit surface and faces along its normal.
                    FingerTapOBJ.transform.position = newHit.point + (newHit.normal * 0.5f);
                    FingerTapOBJ.transform.rotation = Quaternion.LookRotation(newHit.normal, Vector3.up);
                    FingerTapGraphic.PlayAnimationTrigger(0);
                }
            }
        }

        // Touch feedback works before tracking, but fly-by timing waits until OnTrackingFound sets
        // SetUpTarget.
        if (!SetUpTarget)
            return;

        if(TileFlyBy != null)
        {
            FlyByTimer += Time.deltaTime;
            if(FlyByTimer >= FlyByInterval)
            {
                TileFlyBy.SpwanObject();
                SetNewFlyBy();
            }
        }
    }

    public void SetNewFlyBy()
    {
        // Float Random.Range can return either bound; min 5 and max 20 give a wait of 5 to 20
        // seconds.
        FlyByInterval = Random.Range(ActiveTileInfo.FlyByWaitIntervalMin, ActiveTileInfo.FlyByWaitIntervalMax);
        FlyByTimer = 0;
    }

    public void OnTrackableStateChanged(TrackableBehaviour.Status previousStatus,TrackableBehaviour.Status newStatus)
    {
        // Any detected or tracked status counts as found. Every other status hides the content;
        // the TRACKED to NO_POSE case only adds a log line.
        if (newStatus == TrackableBehaviour.Status.DETECTED ||
            newStatus == TrackableBehaviour.Status.TRACKED ||
            newStatus == TrackableBehaviour.Status.EXTENDED_TRACKED)
        {
            //SetUp Tile
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " found");
            OnTrackingFound();
        }
        else if (previousStatus == TrackableBehaviour.Status.TRACKED &&
                 newStatus == TrackableBehaviour.Status.NO_POSE)
        {
            Debug.Log("Trackable " + mTrackableBehaviour.TrackableName + " lost");
            OnTrackingLost();
        }
        else
        {
            OnTrackingLost();
        }
    }

    protected virtual void OnTrackingFound()
    {
        // Inactive children are included, so content enabled later is shown as well.
        Renderer[] rendererComponents = mTrackableBehaviour.gameObject.GetComponentsInChildren<Renderer>(true);
        Canvas[] canvasComponents = mTrackableBehaviour.gameObject.GetComponentsInChildren<Canvas>(true);

        foreach (var component in rendererComponents)
            component.enabled = true;

        foreach (var component in canvasComponents)
            component.enabled = true;

        // The flag limits OnARTargetFound to the first time the target is found, not each
        // reacquisition.
        if(!SetUpTarget)
        {
            SetUpTarget = true;
            OnARTargetFound.Raise();
        }
    }

    protected virtual void OnTrackingLost()
    {
        Renderer[] rendererComponents = mTrackableBehaviour.gameObject.GetComponentsInChildren<Renderer>(true);
        Canvas[] canvasComponents = mTrackableBehaviour.gameObject.GetComponentsInChildren<Canvas>(true);


        foreach (var component in rendererComponents)
            component.enabled = false; ;


        foreach (var component in canvasComponents)
            component.enabled = false;
    }
}
