/*
 * Asset that holds an editable array of GameObject references.
 */
using UnityEngine;

public class ObjectContainer : ScriptableObject {

    public GameObject[] GameObjects;

}
