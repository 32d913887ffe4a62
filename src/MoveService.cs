/*
 * Keeps a single instance alive across scene loads and destroys any later copy. It has no other
 * behaviour.
 */
using UnityEngine;

public class MoveService : MonoBehaviour
{
    private static MoveService instance = null;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;

            DontDestroyOnLoad(this.gameObject);
        }
        else
        {
            DestroyObject(gameObject);
        }
    }

	void Start ()
    {
	
	}

    void Update()
    {

    }
}
