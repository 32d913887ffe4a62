/*
 * A collectible data tape. After Tapped, it spins and flies to the object tagged CollectionPoint,
 * then hides. Tapped also clears its flag in the tile's DataTapesActive array, which ARTileBuilder
 * reads to destroy the tape on the next build.
 */
using ZalleRia;
using UnityEngine;

public class AR_DataTape : MonoBehaviour
{
    public int TapeIndex = -1;

    private AR_TileElement.Info Tileinfo;

    public Transform CollectionPoint;
    public float CollectRotSpeed = 90f;
    public float CollectSpeed = 4f;
    public RotateHelper myRotHelper;
    public bool Taped;


    public void SetUp(int Index, AR_TileElement.Info info)
    {
        TapeIndex = Index;
        CollectionPoint = GameObject.FindWithTag("CollectionPoint").transform;
        Tileinfo = info;
    }

    private void Start()
    {
        CollectionPoint = GameObject.FindWithTag("CollectionPoint").transform;
    }

    // Update is called once per frame
    void Update()
    {
        if(Taped)
        {
            if (CollectionPoint == null)
                CollectionPoint = GameObject.FindWithTag("CollectionPoint").transform;

            transform.position = Vector3.MoveTowards(transform.position, CollectionPoint.position, Time.deltaTime * CollectSpeed);
            // Moving at CollectSpeed units per second, the tape deactivates once it is within 0.25
            // units of the point.
            if(Vector3.Distance(transform.position,CollectionPoint.position) < 0.25f)
            {
                gameObject.SetActive(false);
            }
        }
    }

    public void Tapped()
    {
        Taped = true;
        CollectionPoint = GameObject.FindWithTag("CollectionPoint").transform;
        myRotHelper.Rates.z = CollectRotSpeed;
        // Info is a struct copy, but its array is shared, so this write reaches the saved tile
        // state; SetUp must run before this.
        Tileinfo.DataTapesActive[TapeIndex] = false;
    }
}
