/*
 * An empty marker component: BlingFader leaves a renderer's enabled state alone when its object
 * carries one.
 */
using UnityEngine;

public class BlingRenderControl : MonoBehaviour {

	void Start () {
	}
	
	void Update () {
	}
}
