/*
 * Each frame, turns the start of the first touch, or a left mouse press when no finger is down,
 * into a camera ray. It calls Taped with the hit point on any ForcedButton the ray strikes.
 */
using UnityEngine;
using UnityEngine.UI;

public class ForcedButtonCaster : MonoBehaviour {

	public LayerMask HitCheckMask;
	
	public Camera CasterCam;
	public bool castingEnabled = true;

	// Use this for initialization
	void Start () {
		if(CasterCam == null) {
			CasterCam = Camera.main;
		}
		if(CasterCam == null) {
			CasterCam = FindObjectOfType<Camera>();
			Debug.Log(" BUTTON CASTER NOT USEING MAIN CAMERA!!!!!!, USEING " + CasterCam.name + " !!!!!!!");
		}
	}
	
	// Update is called once per frame
	void Update () {

		if(castingEnabled) {
		
			if(Input.touchCount > 0) {
				if (Input.touches[0].phase == TouchPhase.Began) {
					RaycastHit HitStruct = new RaycastHit();
					
					// Only layers in HitCheckMask are tested and trigger colliders count as hits,
					// so the nearest hit decides which button, if any, is tapped. A non-button in
					// front blocks one behind it.
					if( Physics.Raycast(CasterCam.ScreenPointToRay(Input.touches[0].position) ,out HitStruct,Mathf.Infinity,HitCheckMask, QueryTriggerInteraction.Collide)) {
						ForcedButton touchButton = HitStruct.collider.gameObject.GetComponent<ForcedButton>();
						if(touchButton != null) {
							touchButton.Taped(HitStruct.point);
						}
					}
				}
			}else if(Input.GetMouseButtonDown(0)) {
					RaycastHit HitStruct = new RaycastHit();
					if( Physics.Raycast(CasterCam.ScreenPointToRay(Input.mousePosition) ,out HitStruct,Mathf.Infinity,HitCheckMask, QueryTriggerInteraction.Collide)) {
						Debug.Log(HitStruct.collider.name);
						ForcedButton checkButton = HitStruct.collider.gameObject.GetComponent<ForcedButton>();
						if(checkButton != null) {
							checkButton.Taped(HitStruct.point);
						}
					}
			}
		}
	}
}
