/*
 * Runs the practice screen: a live video feed, a stream toggle, and an action selector that plays
 * custom actions on the robot. Start begins receiving video, wires the toggle, turns training mode
 * on, and shows the selector once the profile has loaded. OnDestroy clears the static instance and
 * turns training mode off again.
 */
using UnityEngine;
using UnityEngine.UI;
using SimpleJSON;

public class Practice_Scene : MonoBehaviour
{
	void Awake()
	{
		arimage.enabled = false;
		instance = this;
		selector.disableScrim();
		selector.stay_visible = true;
		selector.hide_help = true;
	}

	void OnDestroy()
	{
		instance = null;

		RobotDeviceCommand.Training(false, RobotDeviceCommand.CurrentLang, 10, 5);
	}

	void Start()
	{
		getStream();
		showButtons();
	
		ProfileService.Load( (bool r) =>
		{
			Debug.Log ("Practice ProfileService.Load");
			selector.show( (ActionSelectorData data)=>
				{
					// A null selection leaves the screen: the stream is stopped and the training
					// scene is loaded.
					if(data==null)
					{
						RobotDeviceCommand.Stream(false);
						VideoService.StopStreamCallback();
						SceneService.LoadScene("training");
					}
					else
					{
						ActionService.CustomActionItem item = ActionService.FindCustom(data.iconKey);
						if(item!=null)
                        if(Time.realtimeSinceStartup-last_tap > 2.0f)
                        {
                            last_tap = Time.realtimeSinceStartup;
                            RobotDeviceCommand.PlayCustomAction(item);
                        }
					}
				});
		} );

		RobotDeviceCommand.Training(true, RobotDeviceCommand.CurrentLang, 10, 5);
	}

	void getStream()
	{
		VideoService.Stream( (Texture2D t)=>
		{
			// The image is turned on by the first frame that arrives while the global menu sprite
			// is hidden.
			if(!arimage.enabled && !globalMenuSR.enabled)
			arimage.enabled = true;

			arimage.texture = t;	
		});
	}
	void showButtons()
	{
		streamButton.onstate(false, (bool r)=>
		{
			if(!r)
			{
				// Turning the stream off hides the feed and shows the menu sprite; turning it on
				// hides the menu, and the next frame from getStream re-enables the image.
				arimage.enabled = r;
				arimage.color = new Color(0,0,0,0);
				globalMenuSR.enabled = true;
			}
			else
			{
				globalMenuSR.enabled = false;
				arimage.color = Color.white;
			}

			RobotDeviceCommand.Stream(r);
		});
	}


	public ActionSelectorControl selector;
	private Texture2D video_tex;
	public RawImage rawimage;
	public RawImage arimage;
	public Text sensorText;
	public Text sensorOutText;
	public SpriteRenderer globalMenuSR;
	private float last_tap;

	public GlobalSwitchButton streamButton;
	
	public ushort range;
	
	public static Practice_Scene instance = null;
	Vector2 pivot = new Vector2(0.5f,0.5f);
}
