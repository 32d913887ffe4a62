/*
 * Counts frames until more than refresh_time seconds have passed, then shows that count in the
 * text and starts again.
 */
using UnityEngine;
using UnityEngine.UI;

namespace ZalleRia { 
public class FPS : MonoBehaviour
{

	public Text FPSText;

	int frame_count;
	float duration;
	float refresh_time = 1;

	void Update()
	{
		duration += Time.deltaTime;
		if(duration > refresh_time)
		{
          FPSText.text = string.Format("FPS {0}", frame_count);
		  frame_count = 0;
		  duration = 0;
	   }
	   else
	   {

		frame_count ++;
	}
	}

}
}
