/*
 * Sways a target along world x around its starting position, following a sine of real time since
 * reset, and can freeze it for a set time. reset picks the start direction and time base,
 * initMotion sets frequency and amplitude, and pause stops Update from moving it. Until reset
 * runs, timeStart is 0, so the sine is driven by time since startup.
 */
using UnityEngine;

public class AttackTarget : MonoBehaviour
{
	public Vector3 targetOffset;
	
	private Vector3 locPos0;
	
	private float timeStart;
	
	private float phase;
	
	public bool bInitMoveDir=true;
	
	private float moveFrequency = 0.5f;
	
	private float moveAmplitude = 0.5f;
	
	void Start()
	{
		locPos0 = transform.position;
	}
	
	void Update()
	{
		if( pauseDuration>0 )
		{
			float timeDiff = Time.realtimeSinceStartup - timePauseStart;
			if( timeDiff<pauseDuration )
				return;
			else 
			{	// resume timing for remaining duration
				// Shifting the start by the whole paused span makes the sine continue from where
				// it stopped instead of jumping.
				timeStart += timeDiff;
				pauseDuration = 0;
			}
		}
		float timeDiffStart = Time.realtimeSinceStartup - timeStart;
		
		// With the defaults f=0.5 and A=0.5, x swings between -0.5 and +0.5 of the start, one full
		// cycle every 2 s.
		float xOffset = moveAmplitude * Mathf.Sin( 2*Mathf.PI*moveFrequency*timeDiffStart + phase );
		
		transform.position = new Vector3( xOffset+locPos0.x, locPos0.y, locPos0.z );
		
	}
	
	public void initMotion( float frequency, float amplitude )
	{
		moveFrequency = frequency;
		moveAmplitude = amplitude;
	}
	
	
	float timePauseStart;
	float pauseDuration;
	
	public void pause( float dur )
	{
		timePauseStart = Time.realtimeSinceStartup;
		pauseDuration = dur;
	}
	
	public float MoveAmplitude
	{
		get{ return moveAmplitude; }
	}
	
	
	public void reset()
	{
		if( bInitMoveDir )
			phase = Random.Range(0,Mathf.PI/4f);	// right
		else
			phase = Mathf.PI + Random.Range(0,Mathf.PI/4f);	// left
		timeStart = Time.realtimeSinceStartup;
		
		pauseDuration = 0;
	}
}
