/*
 * Shows a whole-second countdown in a UI Text and sends "TimeRanOut" to MicroActionCallback when
 * it reaches zero. One static instance serves the static API. Until BeginCountdown is called the
 * display holds at the full time, and Pause holds it at its current value.
 */
using UnityEngine;
using UnityEngine.UI;

public class MicroActionTimer : MonoBehaviour
{
	static MicroActionTimer instance = null;
	
	public GameObject MicroActionCallback;
	
	private int iSecondsMax;
	
	private float timeStart;
	
	private bool bCountingDown;
	
	private bool bTimeOut;
	
	private Text text;

	private bool bPaused;

	public static void BeginCountdown()
	{
		if( instance==null )
		{
			Debug.LogError("MicroActionTimer - NO INSTANCE!");
			return;
		}
		
		instance.bCountingDown = true;
		instance.bTimeOut = false;
		instance.timeStart = Time.realtimeSinceStartup;
	}
	
	public static void Pause( bool PauseOrUnpause )
	{
		instance.bPaused = PauseOrUnpause;
	}
	
	public static int TimeRemaining
	{
		get
		{
			if( instance==null )
			{
				Debug.LogError("MicroActionTimer - NO INSTANCE!");
				return 0;
			}
			
			return instance.timeRemaining();
		}
		
		set
		{
			if( instance==null )
			{
				Debug.LogError("MicroActionTimer - NO INSTANCE!");
				return;
			}
			instance.iSecondsMax = value;
		}
	}
	
	private int timeRemaining()
	{
		float now = Time.realtimeSinceStartup;
		
		// Adding 0.5 rounds to the nearest second. With a 10 s max and 3.7 s elapsed, 6.8 becomes
		// 6. The display reads 0 once more than 9.5 s have passed.
		float diff = iSecondsMax - (now-timeStart)+0.5f;
		
		if( diff<0 ) diff = 0;

		return (int) diff;	
	}
	
	void Awake()
	{
		// A newer timer takes over, and the old one's GameObject is destroyed.
		if( instance!=null )
		{
			DestroyObject(instance.gameObject);
		}
		instance = this;
	}
	
	void Start()
	{
		timeStart = Time.realtimeSinceStartup;
		text = gameObject.GetComponent<Text>();
	}
	
	void Update()
	{
		if( bTimeOut ) return;
		
		if( bPaused )
		{
			// Moving the start forward by each frame's time keeps the elapsed time constant while
			// paused.
			timeStart += Time.deltaTime;
		}
		else if( !bCountingDown )
		{
			timeStart = Time.realtimeSinceStartup;
			
		}
		
		int timeRem = timeRemaining();
		
		text.text = timeRem.ToString();
		
		if( timeRem==0 )
		{
			// bTimeOut stops further updates, so the message is sent once until BeginCountdown
			// clears it.
			bTimeOut = true;
			
			MicroActionCallback.SendMessage("TimeRanOut");
		}
	}
}
