using UnityEngine;

/// <summary>
/// Creates a 20-item pool and spawns one test object per key press or click.
/// </summary>
public class GameObjectPool_Test : MonoBehaviour
{
    [SerializeField]
    private GameObject _TestPrefab;
    [SerializeField]
    private GameObjectPoolList _Pool;

	// Use this for initialization
	void Start ()
    {
        _Pool.CreatePool(_TestPrefab, 20);
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (Input.GetKeyDown(KeyCode.Space) || Input.GetMouseButtonDown(0))
        {
           GameObject _shootIt = _Pool.Spawn(_TestPrefab, new Vector3(0, 100, 0), Vector3.down);
        }
	}
}
