/*
 * Moves two ring objects into the world canvas at fixed offsets from this marker when Start runs,
 * then hides them. Display, called from code or by ticking Fire in the inspector, shows both rings
 * and plays every lerp helper on them. Disabling the marker hides the rings again.
 */
using UnityEngine;
using ZalleRia;


public class AR_IdentifyMarker : MonoBehaviour
{

    public bool Fire;

    public Vector3 StartPointRingOne = Vector3.zero;
    public Vector3 StartPointRingTwo = Vector3.zero;

    public GameObject RingOne;
    public GameObject RingTwo;

    void OnDisable()
    {
        RingOne.SetActive(false);
        RingTwo.SetActive(false);

    }

    // Use this for initialization
    public void Start()
    {

        // set the position of the ring objects via the WorldCanvasService.Add which does all the one off scaling for us

        RingOne = WorldCanvasService.Add(RingOne, this.transform.position + StartPointRingOne, RingOne.transform.rotation);
        // Matches the ring to the marker's world scale.
        RingOne.transform.localScale = transform.lossyScale;

        RingTwo = WorldCanvasService.Add(RingTwo, this.transform.position + StartPointRingTwo, RingTwo.transform.rotation);
        RingTwo.transform.localScale = transform.lossyScale;

        // Both rings stay hidden until Display is called.
        RingOne.SetActive(false);
        RingTwo.SetActive(false);
    }


    public void Display()
    {
        // start the lerp helpers
        RingOne.SetActive(true);
        RingTwo.SetActive(true);

        // Only the helpers on the ring's root object are played, not those on its children.
        CORE_LerpHelperBase[] helpers = RingOne.GetComponents<CORE_LerpHelperBase>();
        for (int i = 0; i < helpers.Length; i++)
            helpers[i].Play(true);

        helpers = RingTwo.GetComponents<CORE_LerpHelperBase>();
        for (int i = 0; i < helpers.Length; i++)
            helpers[i].Play(true);

    }

    private void OnValidate()
    {
        if (Fire)
        {
            Fire = false;
            Display();

        }
    }

}
