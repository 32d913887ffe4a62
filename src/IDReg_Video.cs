/*
 * Shows the video stream in a RawImage and turns device streaming on or off. Awake stores this
 * object as the single instance behind the static StartVideo and StopVideo calls. Start binds the
 * image, falling back to the first child, and, unless TestAndDebug is set, routes each
 * VideoService frame texture into it. bVideoIsStreaming makes the start and stop calls act only on
 * a change of state. FadeOut plays the animator fade, stops the stream callback, and deactivates
 * the object three seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class IDReg_Video : MonoBehaviour
{
	private void Awake()
	{
		IDReg_Video.instance = this;
	}

	private void Start()
	{
		if (_Animator == null)
		{
			_Animator = GetComponent<Animator>();
		}
		if (!Videoimage)
		{
			GameObject gameObject = base.transform.GetChild(0).gameObject;
			if (gameObject != null)
			{
				Videoimage = gameObject.GetComponent<RawImage>();
			}
		}
		if (!TestAndDebug)
		{
			getStream();
		}
		else
		{
			getTestImage();
		}
	}

	private void getTestImage()
	{
	}

	private void getStream()
	{
		VideoService.Stream(delegate(Texture2D t)
		{
			Videoimage.texture = t;
		});
	}

	public void FadeOut()
	{
		_Animator.SetBool("FadeOut", true);
		StartCoroutine("_FadeOut");
	}

	/// <summary>
	/// Relies on Awake having already set the instance; the last IDReg_Video to wake receives the
	/// call.
	/// </summary>
	public static void StartVideo()
	{
		IDReg_Video.instance.startVideo();
	}

	private void startVideo()
	{
		if (bVideoIsStreaming)
		{
			return;
		}
		bVideoIsStreaming = true;
		RobotDeviceCommand.Stream(true);
	}

	public static void StopVideo()
	{
		IDReg_Video.instance.stopVideo();
	}

	private void stopVideo()
	{
		if (!bVideoIsStreaming)
		{
			return;
		}
		bVideoIsStreaming = false;
		RobotDeviceCommand.Stream(false);
	}

	/// <summary>
	/// Started by name through StartCoroutine in FadeOut, so renaming this method would stop the
	/// fade-out from running.
	/// </summary>
	private IEnumerator _FadeOut()
	{
		if (!TestAndDebug)
		{
			VideoService.StopStreamCallback();
		}
		yield return new WaitForSeconds(3f);
		base.gameObject.SetActive(false);
		yield break;
	}

	private static IDReg_Video instance = null;

	public Texture2D video_tex;

	public RawImage Videoimage;

	[SerializeField]
	private Animator _Animator;

	public bool TestAndDebug;

	private Vector2 pivot = new Vector2(0.5f, 0.5f);

	private bool bVideoIsStreaming;
}
