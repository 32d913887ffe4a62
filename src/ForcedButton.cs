/*
 * Turns a box collider into a tap target. Start sizes the required BoxCollider to the attached UI
 * Image or sprite and makes it a trigger, and ForcedButtonCaster calls Taped when its ray hits the
 * collider. Taped stores the hit point, plays the named bling on the callback object or on this
 * object, and sends the configured message. It then logs DebugMessage and plays TapSound, in that
 * order.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(BoxCollider))]
public class ForcedButton : MonoBehaviour {

	private BoxCollider MyBox;
	public bool ResizeBox = true;

	public SpriteRenderer ButtonSprite;
	public string TapSound = "GenericButton";
	public Image ButtonImage;

	public GameObject CallbackObject;
	public string CallbackFunction;
	public string CallbackMessage;
	public string PlayBling;
	public string DebugMessage;

	public Vector3 LastPoint = new Vector3(-999, -999, -999);

	void Start () {

		if(ButtonImage == null && ButtonSprite == null) {
			Debug.Log("SET FORCE BUTTON ON OBJECT " + transform.name);
		}

		// Sizes come from the rect in its own units: a 200 by 80 Image gives a 200 x 80 x 0.1 box.
		// An Image wins over a sprite, and with neither set the collider is left untouched.
		if(ResizeBox) {
				if(ButtonImage != null) {	
					MyBox = GetComponent<BoxCollider>();
					MyBox.size = new Vector3(ButtonImage.rectTransform.rect.width,ButtonImage.rectTransform.rect.height,0.1f);
					MyBox.isTrigger = true;
				}else if(ButtonSprite != null) {
					MyBox = GetComponent<BoxCollider>();
					Vector3 boxSize = new Vector3(ButtonSprite.sprite.rect.width, ButtonSprite.sprite.rect.height,0.1f);
					MyBox.size = boxSize;
					MyBox.isTrigger = true;
				}
		}else{
			MyBox = GetComponent<BoxCollider>();
			MyBox.isTrigger = true;
		}
				
	}

	//! This function could be passed the normalized location of the tap obviously inside 0,1 coordinate space or -1 1 right now 
	public void Taped(Vector3 point) {
		LastPoint = point;
		if(CallbackObject != null) {
			if(!string.IsNullOrEmpty(PlayBling)) {
				// If the targeted call reports false, the bling is played again with no target.
				bool blingCheck = BlingMaster.PlayBling(PlayBling,CallbackObject);  //! These should be pooled
				if(!blingCheck) {
					BlingMaster.PlayBling(PlayBling);
				}
			}
			if(CallbackFunction != null) {
				if(string.IsNullOrEmpty(CallbackMessage)) {  //If no message we will just do a msg callback without an arg
					CallbackObject.SendMessage(CallbackFunction, SendMessageOptions.DontRequireReceiver);
				}else if(CallbackMessage != "True" && CallbackMessage != "False") {
					CallbackObject.SendMessage(CallbackFunction, CallbackMessage, SendMessageOptions.DontRequireReceiver);
				}else{
					if(CallbackMessage == "True") {
						CallbackObject.SendMessage(CallbackFunction, true, SendMessageOptions.DontRequireReceiver);
					}else{
						CallbackObject.SendMessage(CallbackFunction, false, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}else{
			if(!string.IsNullOrEmpty(PlayBling)) { //if no callback obj play bling on this
				bool blingCheck = BlingMaster.PlayBling(PlayBling,this.gameObject);
				if(!blingCheck) {
					BlingMaster.PlayBling(PlayBling);
				}
			}
		}
		if(!string.IsNullOrEmpty(DebugMessage)) {
			Debug.Log(DebugMessage);
		}
		
		
		if(!string.IsNullOrEmpty(TapSound)) {
			SoundService.Play(TapSound);
		}
	}
}
