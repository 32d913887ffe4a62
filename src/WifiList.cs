/*
 * Fills its own object with one row per string by cloning a hidden template, and reports a tapped
 * row's text to the scene object through the NetworkSelected message.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class WifiList : MonoBehaviour {
    public GameObject prefab;
   
    List<GameObject> Rows = new List<GameObject>();
    public GameObject scene;

    public void Add( string text) {
        var cell = Instantiate(prefab);

        // Start hides the template, so clones begin inactive and each one is switched on here.
        cell.SetActive(true);
        cell.GetComponentInChildren<Text>().text = text;
        cell.name = text;
        // false keeps the clone's local layout values instead of preserving its world position.
        cell.transform.SetParent(gameObject.transform, false); // thank you http://answers.unity3d.com/questions/438194/instantiate-a-uiimage-prefab.html
        Rows.Add(cell);
    }

    public void Empty() {
      foreach(GameObject r in Rows) {
         Destroy(r);
      }
        Rows.Clear();
    }

    public void Reset( string[] list) {
        Empty();
        foreach (string t in list) {
            Add(t);
        }
    }

    public void Select() {
        GameObject target =  UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
        Debug.Log("Pressed: " + target.name);
        string ssid = target.GetComponentInChildren<Text>().text;
        scene.SendMessage("NetworkSelected", ssid);
    }

    // hide the template version
    void Start () {
        prefab.SetActive(false);
    }
}
