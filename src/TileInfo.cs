/*
 * Holds the state and visuals of one grid tile. ApplyGridData configures it from grid data. The
 * other display methods and MakeRecon move myTileState along and swap the object spawned under
 * tileObjectPos, destroying the previous one first. The tile and its ObjectiveInfo point at each
 * other through myObjInfo and MyTileInfo, and TileObjectCollision forwards player trigger events
 * to PlayerEnteredTargetTile and PlayerExitedTargetTile.
 */
using UnityEngine;


public class TileInfo : MonoBehaviour {

    public string TileName;

    public enum TileType
    {
        empty = 0,
        ACCESS,
        ENGAGE,
        STRIKE,
    }


    public enum tileState {
        empty =0,
        unidentified,
        identified,
        destroyed,
        completed,
        Recon,

    }

    

    public bool ALWAYS_SHOW = false;

	public TileGridManager MyManager;

	public BoxCollider TileOBJCollider;
	public GameObject DirectionalIndicator;

	public GameObject REconTape;
	public GameObject DataTapeHolder;
	public Vector3 DataTapeoffset = new Vector3(0f, 10.0f, 0f);
	

    public ObjectiveInfo myObjInfo;

    GameObject activeCommandTileObject;
    GameObject activeTrooperTileObject;

    MicroActionController MAC;

    bool IsRecon;
	
	private Quaternion BaseRot;
	
    public Transform directionalIndicatorPOS;


    public Transform tileObjectPos;

    public tileState myTileState;

    public int TileX = 1;
    public int TileY = 1;

    public TileType myTileType;

    //DEBUG
    public int tileTypeInt;

    public int tileIndex = -1;


    public Transform comandTile;
    public Renderer comandTileRenderer;

    Texture2D BaseTexture;

    public bool[] TileActions = new bool[6];

	public Sprite NormalArrow;
	public Sprite ReconArrow;
	public SpriteRenderer ArrowSprite;



    /// <summary>
    /// Both lookups take the first matching object in the scene, so MyManager replaces any value
    /// set in the Inspector.
    /// </summary>
    void Start() {
         MAC = FindObjectOfType<MicroActionController>();
		  MyManager = FindObjectOfType<TileGridManager>();
    }


    /// <summary>
    /// x and y arrive one-based and are stored zero-based, so x 3 and y 1 give TileX 2 and TileY 0.
    /// BaseRot is taken here and reused for the later identified and destroyed spawns.
    /// </summary>
    public void ApplyGridData(int x ,int y ,int _index,int _tileType ,Texture2D _CellTexture , int Rot ,ObjectiveInfo _myObjectInfo = null) {

		ArrowSprite.sprite = NormalArrow;
		
        myObjInfo = _myObjectInfo;
		BaseRot = transform.rotation;

        DirectionalIndicator.SetActive(false);

		BaseTexture = _CellTexture;
        TileX = x - 1;
        TileY = y - 1;

        // -1 moves the command tile to layer 8, while only types above zero get a collider, an
        // objective link and the unidentified state.
        if (_tileType == -1) {
            comandTile.gameObject.layer = 8;
        }

        tileIndex = _index;

		

        //DEBUG
        tileTypeInt = _tileType;


        comandTileRenderer.material.mainTexture = _CellTexture;




        if (_tileType > 0) {

            TileOBJCollider.enabled = true;

            myTileState = tileState.unidentified;

            if (myObjInfo != null)
            {
                myObjInfo.MyTileInfo = this;

                if (myObjInfo.UnidentifyedGridOBJ != null) {
                    activeCommandTileObject = Instantiate(myObjInfo.UnidentifyedGridOBJ, tileObjectPos.position, BaseRot, tileObjectPos);
                }

                // The first capability wins in the order hack, attack, strike; with none set,
                // myTileType keeps its previous value.
                if (myObjInfo.CanHack)
                {
                    myTileType = TileType.ACCESS;
                }
                else if (myObjInfo.CanAttack)
                {
                    myTileType = TileType.ENGAGE;
                }
                else if (myObjInfo.CanStrike)
                {
                    myTileType = TileType.STRIKE;
                }
                myObjInfo.SetUnidentified();
            }
            else {
                Debug.Log("NO TILE OBJECT INFO WAS PASSED!!!");
            }
        }
        // Rot adds degrees about the y axis on top of the tile's own rotation.
        comandTile.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + Rot, transform.rotation.eulerAngles.z);
    }


    /// <summary>
    /// Only a tile without an objective can become recon; otherwise it returns false and nothing
    /// changes. The tape is spawned as a child and shifted by DataTapeoffset.
    /// </summary>
    public bool MakeRecon(ObjectiveInfo _myObjectInfo) {
        if (myObjInfo == null)
        {
            IsRecon = true;
            DataTapeHolder = Instantiate(REconTape, this.transform);
            DataTapeHolder.transform.localPosition += DataTapeoffset;
            myObjInfo = _myObjectInfo;
            myObjInfo.MyTileInfo = this;
            myTileState = tileState.Recon;
            TileOBJCollider.enabled = true;
			
			ArrowSprite.sprite = ReconArrow;
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Requires myObjInfo; the old objects are removed even when no identified object is set, in
    /// which case the slot stays empty.
    /// </summary>
    public void DisplayIdentfyedTile() {
        Destroy(activeCommandTileObject);
        Destroy(activeTrooperTileObject);

        myTileState = tileState.identified;

        if (myObjInfo.identifyedGridOBJ != null)
        {
            activeCommandTileObject = Instantiate(myObjInfo.identifyedGridOBJ, tileObjectPos.position, BaseRot, tileObjectPos);
        }
        myObjInfo.Setidentified();
    }

    /// <summary>
    /// The state always changes, but the spawned objects are replaced only when DestroyedGridOBJ is
    /// set.
    /// </summary>
    public void DisplayDestroyedTile() {
        myTileState = tileState.destroyed;
        if (myObjInfo.DestroyedGridOBJ != null)
        {
            Destroy(activeCommandTileObject);
            Destroy(activeTrooperTileObject);
            activeCommandTileObject = Instantiate(myObjInfo.DestroyedGridOBJ, tileObjectPos.position, BaseRot, tileObjectPos);
        }
    }



    /// <summary>
    /// Restores the normal arrow and removes any recon tape, then shows the destroyed object the
    /// same way DisplayDestroyedTile does.
    /// </summary>
    public void TileCompleted() {
		myTileState = tileState.completed;
		if(ArrowSprite != null)
		{
			ArrowSprite.sprite = NormalArrow;
		}
		
		if(DataTapeHolder != null)
		{
			Destroy(DataTapeHolder);
		}
		
        if (myObjInfo.DestroyedGridOBJ != null)
        {
            Destroy(activeCommandTileObject);
            Destroy(activeTrooperTileObject);
            activeCommandTileObject = Instantiate(myObjInfo.DestroyedGridOBJ, tileObjectPos.position, BaseRot, tileObjectPos);
        }
    }

    public void TileSwap()
    {
        MyManager.SwapTileToAmbiente(TileX, TileY,tileIndex,this);
    }

    public void UpdateCommandTileDisplay(int Rot) {
        DirectionalIndicator.SetActive(true);
        DirectionalIndicator.transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles.x, transform.rotation.eulerAngles.y + Rot, transform.rotation.eulerAngles.z);
    }
    public void ResetCommandTileDisplay() {
        DirectionalIndicator.SetActive(false);
        if (myObjInfo != null) {
        }
    }

    /// <summary>
    /// Spawns with the tile's current rotation rather than BaseRot, and a null tileObject just
    /// clears the slot.
    /// </summary>
    public void UpdateTileObject(GameObject tileObject) {
        Destroy(activeCommandTileObject);
        if (tileObject != null)
        {
            activeCommandTileObject = Instantiate(tileObject, tileObjectPos.position, transform.rotation, tileObjectPos);
        }
    }

    /// <summary>
    /// Returns the zero-based coordinates stored by ApplyGridData.
    /// </summary>
    public IntVector2 GetGridPOS(){
        return new IntVector2(TileX, TileY);
    }


    //Colission Flags

    public void PlayerEnteredTargetTile() {
        // Caches the GameObject name before handing this tile to MAC, when one was found.
        TileName = transform.name;

        if (MAC != null)
        {
            MAC.UpdateActiveTile(this);
        }
    }

    /// <summary>
    /// Deactivates recon only when an objective with recon info is present.
    /// </summary>
    public void PlayerExitedTargetTile()
    {
        if (myObjInfo != null)
        {
            if (myObjInfo.ReConInfo != null)
            {
                myObjInfo.ReConInfo.DeactivateTrueRecon();
            }
        }
    }
}
