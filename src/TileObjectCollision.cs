/*
 * Forwards trigger enter and exit events from colliders tagged "Player" to the assigned TileInfo.
 * No event is forwarded without a TileInfo, and Start only logs when none is assigned.
 */
using UnityEngine;

public class TileObjectCollision : MonoBehaviour {

	 public TileInfo myTileInfo;

	void OnTriggerEnter(Collider other) {
        if (other.tag == "Player" && myTileInfo != null)
        {
            Debug.Log("Player entered Object Range!!");
            myTileInfo.PlayerEnteredTargetTile();
        }
        //do something when player enters the trigger
    }

    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player" && myTileInfo != null)
        {
            Debug.Log("Player exited Object Range!!");
            myTileInfo.PlayerExitedTargetTile();

             //do something when player Exits the trigger
        }
    }

    void Start(){

        if(myTileInfo == null){
        Debug.Log("TILE INFO == NULL !!!!, COLISSON FLAGS WILL NOT FIRE");
        }
    }
}
