/*
 * Shows the live camera feed next to a greyscale copy and a two-tone copy thresholded at
 * threshold, and prints the gyroscope attitude in status when the device has a gyroscope. Update
 * waits until the feed reports a width above 16, then allocates both textures at that size and
 * from then on runs search each frame. search rewrites one pixel array in place, first to grey and
 * then to black or white, and uploads each stage to its own texture.
 */
using UnityEngine;
using UnityEngine.UI;

public class Preview_Scene_Talvebex : MonoBehaviour
{
	private WebCamTexture webcamTexture;
	public RawImage image;
	public RawImage grayscaleImage;
	public RawImage bwImage;

	public float threshold = .8f;

	public Color target;
	public Color target2;

	public int pixelSkip; // number of pixels to skip for each search

	public Image cursor;
	public Image cursor2;
	public Image cursor3;
	public Text status;

	private Vector3 cursorPos = Vector3.zero;
	private Vector3 tpos = Vector3.zero;

	private Texture2D greyTex;
	private Texture2D bwTex;

	private Vector2 scaleCam = Vector2.one;
	private bool set_scale;
	private bool using_gyro;

	// Use this for initialization
	void Start()
	{
		webcamTexture = new WebCamTexture();
		webcamTexture.Play();
		image.texture = webcamTexture;

		// using_gyro records that the gyro was enabled here, so OnDestroy turns it off only in
		// that case.
		if (SystemInfo.supportsGyroscope)
		{
			using_gyro = true;
			Input.gyro.enabled = true;
		}
	}

	void OnDestroy()
	{
		if (webcamTexture != null)
		{
			webcamTexture.Stop();
			Destroy(webcamTexture);
		}
		if (greyTex != null) Destroy(greyTex);
		if (bwTex != null) Destroy(bwTex);

		if (using_gyro)
		{
			Input.gyro.enabled = false;
			using_gyro = false;
		}
	}

	// Update is called once per frame
	void Update()
	{
		if (!set_scale)
		{
			RectTransform rt = image.GetComponent<RectTransform>();
			float x = rt.sizeDelta.x / webcamTexture.width;
			float y = rt.sizeDelta.y / webcamTexture.height;
			scaleCam = new Vector2(x, y);
			if (webcamTexture.width > 16)
			{
				// Textures are sized from the feed once, so SetPixels in search receives a pixel
				// count that matches.
				greyTex = new Texture2D(webcamTexture.width, webcamTexture.height);
				bwTex = new Texture2D(webcamTexture.width, webcamTexture.height);
				set_scale = true;
			}
		}
		else
		{
			search();
		}

		if (using_gyro)
		{
			Vector3 a = Input.gyro.attitude.eulerAngles;
			status.text = string.Format("gyro {0},{1},{2}", a.x, a.y, a.z);
		}
		else
		{
			status.text = "no gyro";
		}
	}

	void search()
	{
		Color[] pixels = webcamTexture.GetPixels(0, 0, webcamTexture.width, webcamTexture.height);
		int pixelLength = pixels.Length;

		// convert to grayscale
		for (int i = 0; i < pixelLength; ++i)
		{
			// The grey level is the plain mean of the three channels; example: (0.9, 0.6, 0.3)
			// gives 0.6.
			float avg = (pixels[i].r + pixels[i].g + pixels[i].b) / 3.0f;
			pixels[i].r = avg;
			pixels[i].g = avg;
			pixels[i].b = avg;
		}

		greyTex.SetPixels( pixels );
		greyTex.Apply();
		grayscaleImage.texture = greyTex;

		// convert to BW (0,1)
		for (int i = 0; i < pixelLength; ++i)
		{
			// Reads r, which now holds the grey level; with the default threshold of 0.8, a grey
			// of 0.6 becomes black.
			if (pixels[i].r < threshold)
			{
				// 0
				pixels[i].r = 0.0f;
				pixels[i].g = 0.0f;
				pixels[i].b = 0.0f;
			}
			else
			{
				// 1
				pixels[i].r = 1.0f;
				pixels[i].g = 1.0f;
				pixels[i].b = 1.0f;
			}
		}

		bwTex.SetPixels(pixels);
		bwTex.Apply();
		bwImage.texture = bwTex;
	}
}
