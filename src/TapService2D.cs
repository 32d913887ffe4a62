/*
 * Finds which subscribed 2D sprite is under a tap and tells it through SendMessage: tapDownOn when
 * pressed, then tapUpOn or tapUpOff on release, depending on whether the release lands on the same
 * object. Subscribers are grouped into TapService2DLayer objects keyed by their SpriteRenderer's
 * sorting layer name, and checkTap walks the layers in list order and takes the first hit. Update
 * pairs a down with the next up through the goTapped field, and records world and local positions
 * that the static getters expose until the next tap. An optional allow list narrows which objects
 * can be hit. The first instance to Awake is the singleton.
 */
using UnityEngine;
using System.Collections.Generic;

public class TapService2D : MonoBehaviour
{
    static TapService2D instance = null;

    /// <summary>
    /// goTapped holds the object pressed on until the matching release; goTappedUp holds the object
    /// released on when it was the same one; goTappedOff holds the object, possibly null, under a
    /// release that missed the pressed one.
    /// </summary>
    GameObject goTapped      = null;
    GameObject goTappedUp    = null;
    GameObject goTappedOff   = null;

    /// <summary>
    /// Local positions are relative to the tapped object's transform; world positions come from
    /// Camera.main.ScreenToWorldPoint.
    /// </summary>
    private Vector2 tapPosDownLocal  = Vector2.zero;
    private Vector2 tapPosUpLocal    = Vector2.zero;
    private Vector2 tapPosDownWorld  = Vector2.zero;
    private Vector2 tapPosUpWorld    = Vector2.zero;
    private Vector2 tapPosUpOffLocal = Vector2.zero;
    private Vector2 tapPosUpOffWorld = Vector2.zero;

    /// <summary>
    /// Empty means every subscriber may be hit; once any object is added, only listed objects can
    /// be hit.
    /// </summary>
    List<GameObject> listButtonsAllowed = new List<GameObject>();

    /// <summary>
    /// Sorted into descending order on each setLayerOrder call, so higher order values are tested
    /// first.
    /// </summary>
    List<TapService2DLayer> layers = new List<TapService2DLayer>();

    TapService2DSortLayers sorter = new TapService2DSortLayers();

    public static TapService2D Instance
    {
        get
        {
            if (instance == null)
            {
                Debug.Log("TapService2D is not ready - it must Awake before it may be used.");
                return null;
            }
            return instance;
        }
    }

    public static bool Subscribe(GameObject go)
    {
        if (instance == null)
        {
            Debug.Log("TapService2D is not ready - it must Awake before it may be used.");
            return false;
        }
        return instance.subscribe(go);
    }

    public static bool Unsubscribe(GameObject go)
    {
        if (instance == null)
        {
            return false;
        }
        return instance.unSubscribe(go);
    }

    /// <summary>
    /// Creates the layer if it does not exist yet, so an order can be set before anything on that
    /// layer subscribes.
    /// </summary>
    public static void SetLayerOrder(string strLayerName, int order)
    {
        instance.setLayerOrder(strLayerName, order);
    }


    /// <summary>
    /// These getters return what the last Update recorded, and the values persist until a later tap
    /// overwrites them.
    /// </summary>
    public static GameObject TappedObject()
    {
        return instance.goTapped;
    }

    public static GameObject TappedUpObject()
    {
        return instance.goTappedUp;
    }

    public static GameObject TappedOffObject()
    {
        return instance.goTappedOff;
    }

    public static Vector2 TappedPositionDown(bool bWorld)
    {
        if (bWorld)
        {
            return instance.tapPosDownWorld;
        }
        else
        {
            return instance.tapPosDownLocal;
        }
    }

    public static Vector2 TappedPositionUp(bool bWorld)
    {
        if (bWorld)
        {
            return instance.tapPosUpWorld;
        }
        else
        {
            return instance.tapPosUpLocal;
        }
    }
    public static Vector2 TappedPositionUpOff(bool bWorld)
    {
        if (bWorld)
        {
            return instance.tapPosUpOffWorld;
        }
        else
        {
            return instance.tapPosUpOffLocal;
        }
    }

    /// <summary>
    /// Screen position of the mouse in the editor, otherwise of the first touch; with no touch it
    /// returns the zero vector.
    /// </summary>
    public static Vector2 InputPosition()
    {
        if (Application.isEditor)
        {
            return Input.mousePosition;
        }

        if (Input.touchCount > 0)
        {
            return new Vector2(Input.touches[0].position.x, Input.touches[0].position.y);
        }
      
        return Vector2.zero; 
    }

    /// <summary>
    /// Converts the screen position with Camera.main; the cast to Vector2 drops the depth of the
    /// result.
    /// </summary>
    public static Vector2 PointerPosition()
    {
        return (Vector2) Camera.main.ScreenToWorldPoint(InputPosition());
    }

    public static Vector2 PointerPositionWorld()
    {
        return PointerPosition();
    }

    public static Vector2 PointerPositionScreen()
    {
        return InputPosition();
    }


    /// <summary>
    /// These read the same raw input that Update uses, so calls in the same frame see the same down
    /// or up event; the position is in world space.
    /// </summary>
    public static bool TappedDown(out Vector2 tapPos)
    {
        return instance.checkTapDown(out tapPos);
    }

    public static bool TappedUp(out Vector2 tapPos)
    {
        return instance.checkTapUp(out tapPos);
    }

    /// <summary>
    /// Clears the list of allowed buttons.
    /// After calling AllowButtonsClear all notifications are allowed.
    /// To restrict notification to buttons call AllowButton to add a specific button.
    /// </summary>
    public static void AllowButtonsClear()
    {
        instance.listButtonsAllowed.Clear();
    }

    /// <summary>
    /// Add a button to the list of allowedButtons.
    /// Use AllowButtonsClear' to clear the list.
    /// While the list is empty all buttons are sent notifications.
    /// When you put a button on the list only people in the list can be sent notifications.
    /// </summary>
    /// <param name="goAllowed">Button which is allowed to be sent notifications...</param>
    public static void AllowButton(GameObject goAllowed)
    {
        instance.allowButton(goAllowed);
    }

    /// <summary>
    /// Used by TapService2DLayer.checkHit to skip subscribers outside the allow list.
    /// </summary>
    public static bool IsAllowed(GameObject goTest)
    {
        return instance.isAllowed(goTest);
    }

    private void allowButton(GameObject goAllowed)
    {
        // Null is ignored and repeats are skipped, so the list holds each object once.
        if (goAllowed == null)
        {
            return;
        }
        for (int i = 0; i < listButtonsAllowed.Count; i++)
        {
            if (goAllowed == listButtonsAllowed[i])
            {
                return;
            }
        }
        listButtonsAllowed.Add(goAllowed);
    }

    private bool isAllowed(GameObject goTest)
    {
        if (listButtonsAllowed.Count == 0)
        {
            return true;
        }
        // A null object is refused only while an allow list is active.
        if (goTest == null)
        {
            return false;
        }
        for (int i = 0; i < listButtonsAllowed.Count; i++)
        {
            if (goTest == listButtonsAllowed[i])
            {
                return true;
            }
        }
        return false;
    }

    public void setLayerOrder(string strLayerName, int order)
    {
        TapService2DLayer layer = getLayer(strLayerName);
        if (layer == null)
        {
            layer = new TapService2DLayer();
            // Names are stored in lower case to match isNamed, which lowers its argument before
            // comparing.
            layer.name = strLayerName.ToLower();
            layers.Add(layer);
        }
        layer.order = order;
        // This is the only place where the layer list gets reordered.
        sort();
    }

    public bool subscribe(GameObject go)
    {
        // A sprite renderer is required because its sortingLayerName picks the layer and its
        // sortingOrder ranks the object inside that layer.
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr == null)
        {
            Debug.Log("An object must have a SpriteRenderer to subscribe to TapService2D");
            return false;
        }

        TapService2DLayer tsl = getLayer(sr.sortingLayerName);
        if (tsl == null)
        {
            // A new layer takes the order of the last layer in the list plus one, or 0 when there
            // is none, and is appended without sorting; e.g. layers with orders 5 then 2 give the
            // new layer 3.
            int order = 0;
            if (layers.Count > 0)
            {
                order = layers[layers.Count - 1].order + 1;
            }
            tsl = new TapService2DLayer();
            tsl.name = sr.sortingLayerName.ToLower();
            tsl.order = order;
            layers.Add(tsl);
        }

        // add refuses an object already in the layer, and that counts as a failed subscribe.
        if (!tsl.add(go))
        {
            Debug.Log(go.name + " has already subscribed to TapService2D.");
            return false;
        }

        return true;
    }

    public bool unSubscribe(GameObject go)
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        if (sr == null)
        {
            return false;
        }

        // The layer is looked up from the renderer's current sorting layer name.
        TapService2DLayer tsl = getLayer(sr.sortingLayerName);
        if (tsl == null)
        {
            return false;
        }

        bool b = tsl.remove(go);

        // An emptied layer is removed, and any order set for it is discarded; a later subscribe on
        // that name recreates it with a computed order.
        if (b && tsl.subscribers.Count == 0)
        {
            removeLayer(tsl.name);
        }

        return b;
    }



    TapService2DLayer getLayer(string strLayerName)
    {
        for (int i = 0; i < layers.Count; i++)
        {
            if (layers[i].isNamed(strLayerName))
            {
                return layers[i];
            }
        }
        return null;
    }

    void removeLayer(string strLayerName)
    {
        for (int i = 0; i < layers.Count; i++)
        {
            if (layers[i].isNamed(strLayerName))
            {
                layers.RemoveAt(i);
                return;
            }
        }
    }



    // Use this for initialization
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyObject(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
    }

    private bool checkTapDownMouse(out Vector2 tapPos)
    {
        tapPos = Vector2.zero;
        if (Input.GetMouseButtonDown(0))
        {
            // GetMouseButtonDown and GetMouseButtonUp report the press and release only on the
            // frame they happen, and the position is converted to world space.
            tapPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Scratch vector shared by the touch readers.
    /// </summary>
    Vector3 pos = Vector3.zero;
    private bool checkTapDowniOSorAndroid(out Vector2 tapPos)
    {
        tapPos = Vector2.zero;
        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Began)
            {
                pos.x = Input.touches[0].position.x;
                pos.y = Input.touches[0].position.y;
                tapPos = (Vector2)Camera.main.ScreenToWorldPoint(pos);
                return true;
            }
        }
        return false;
    }
    private bool checkTapDownRemote(out Vector2 tapPos)
    {
        tapPos = Vector2.zero;
        return false;
    }
    public bool checkTapDown(out Vector2 tapPos)
    {
        tapPos = Vector2.zero;
        if (Application.isEditor)
        {
            return checkTapDownMouse(out tapPos);
        }

        byte t = 0;
        switch (t)
        {
            case 0: return checkTapDowniOSorAndroid(out tapPos);
            case 1: return checkTapDownRemote(out tapPos);
            case 2: return checkTapDownMouse(out tapPos);
        }

        return false;
    }

    private bool checkTapUpMouse(out Vector2 tapPos)
    {
        tapPos = Vector2.zero;
        if (Input.GetMouseButtonUp(0))
        {
            tapPos = (Vector2)Camera.main.ScreenToWorldPoint(Input.mousePosition);
            return true;
        }
        return false;
    }
    private bool checkTapUpiOSorAndroid(out Vector2 tapPos)
    {
        tapPos = Vector2.zero;
        if (Input.touchCount > 0)
        {
            if (Input.touches[0].phase == TouchPhase.Ended)
            {
                pos.x = Input.touches[0].position.x;
                pos.y = Input.touches[0].position.y;
                tapPos = (Vector2)Camera.main.ScreenToWorldPoint(pos);
                return true;
            }
        }
        return false;
    }
    private bool checkTapUpRemote(out Vector2 tapPos)
    {
        tapPos = Vector2.zero;
        return false;
    }
    public bool checkTapUp(out Vector2 tapPos)
    {
        tapPos = Vector2.zero;
        if (Application.isEditor)
        {
            return checkTapUpMouse(out tapPos);
        }

        byte t = 0;
        switch (t)
        {
            case 0: return checkTapUpiOSorAndroid(out tapPos);
            case 1: return checkTapUpRemote(out tapPos);
            case 2: return checkTapUpMouse(out tapPos);
        }
        return false;

    }

    // Update is called once per frame
    void Update()
    {
        bool b;
        Vector2 tapPos;

        b = checkTapDown(out tapPos);
        if (b)
        {
            // Hit-tests the down position; a miss leaves goTapped null, so the following release
            // sends nothing.
            goTapped = checkTap(tapPos);// returns goTapped or null

            if (goTapped != null)
            {
                // Clears the previous release result so TappedUpObject reflects only the current
                // tap.
                goTappedUp = null;
                tapPosDownWorld = tapPos;
                // InverseTransformPoint turns the world tap into the object's local space; e.g. a
                // tap at (3,2) on an object at (1,1) with no rotation or scale gives (2,1).
                tapPosDownLocal = goTapped.transform.InverseTransformPoint(tapPos);
                goTapped.SendMessage("tapDownOn", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Checked after the down test, so in the editor a press and release in the same frame
        // still produce a down followed by an up.
        b = checkTapUp(out tapPos);
        if (b)
        {
            if (goTapped != null)
            {
                // If the pressed object was deactivated in the meantime, no release message is
                // sent, but goTapped is still reset.
                if (goTapped.activeInHierarchy)
                {
                    GameObject go = checkTap(tapPos);

                    tapPosUpWorld = tapPos;
                    tapPosUpLocal = goTapped.transform.InverseTransformPoint(tapPos);
                    // Off positions are always recorded; the local one is relative to whatever
                    // object is under the release, or zero if there is none.
                    tapPosUpOffWorld = tapPos;
                    if (go == null)
                    {
                        tapPosUpOffLocal = Vector2.zero;
                    }
                    else
                    {
                        tapPosUpOffLocal = go.transform.InverseTransformPoint(tapPos);
                    }

                    // The same object means a completed tap (tapUpOn); anything else, including
                    // empty space, is tapUpOff, and goTappedOff records it.
                    if (go == goTapped)
                    {
                        goTappedUp = go;
                        goTapped.SendMessage("tapUpOn", SendMessageOptions.DontRequireReceiver);
                    }
                    else
                    {
                        goTappedOff = go;
                        goTapped.SendMessage("tapUpOff", SendMessageOptions.DontRequireReceiver);
                    }
                }
                goTapped = null;
            }
        }
    }

    void sort()
    {
        layers.Sort(sorter);
    }

    GameObject checkTap(Vector2 tapPos)
    {
        // Layers are tried in list order and the first layer with a hit decides, so where objects
        // overlap, one on a later layer is hidden behind one on an earlier layer.
        for (int i = 0; i < layers.Count; i++)
        {
            GameObject go = layers[i].checkHit(tapPos);
            if (go != null)
            {
                return go;
            }
        }
        return null;
    }

}
