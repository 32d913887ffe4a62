/*
 * Drifts the object's local y toward random targets in a loop. run picks a target from
 * Random.Range(0, my), where my becomes -454 if the object starts below zero. move interpolates
 * over duration seconds of real time. A random 1.5 to 3 second pause then ends before the next
 * run.
 */
using UnityEngine;

public class GlobalMenuTriangle : MonoBehaviour
{

	float dest;
	float start;
	float timer;
	bool running;
	public float duration = 2.5f;
	float waiting = 0.0f;
	float wait = 0.0f;

	float my = 454;
	// Use this for initialization
	void Start()
	{
		if (transform.localPosition.y < 0.0f)
		{
			my = -454;
		}

	}

	// Update is called once per frame
	void Update()
	{
		if (!running)
		{
			run();
		}
		else if (waiting > 0.0f && Time.realtimeSinceStartup - waiting > wait)
		{
			waiting = 0.0f;
			running = false;
		}
		else
		{
			move();
		}
	}
	void move()
	{
		float elapsed = Time.realtimeSinceStartup - timer;
		float scalar = elapsed / duration;
		if (scalar > 1.0f)
		{
			if (waiting <= 0.0f)
			{
				wait = Random.Range(1.5f, 3.0f);
				waiting = Time.realtimeSinceStartup;
			}
		}
		else
		{
			Vector3 currentpos = transform.localPosition;
			currentpos.y = Mathf.Lerp(start, dest, scalar);
			transform.localPosition = currentpos;
		}

	}
	void run()
	{
		running = true;
		start = transform.localPosition.y;
		timer = Time.realtimeSinceStartup;
		dest = Random.Range(0.0f, my);
	}
}
