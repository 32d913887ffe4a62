/*
 * Tracks up to three points in the live camera image whose colour is closest to a target colour,
 * and moves three cursor images onto them. Start begins the camera feed and shows it in a
 * RawImage. Each frame, Update runs search and, until the feed reports a width above 16,
 * recomputes the scale from camera pixels to the RawImage's size. search scans a sparse grid of
 * pixels and keeps only samples that pass brightness, channel and three neighbour tests. It then
 * converts the chosen grid coordinates into cursor positions centred on the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class Preview_Scene : MonoBehaviour
{
	private WebCamTexture webcamTexture;
	public RawImage image;

	public Color target;
	public Color target2;

	/// <summary>
	/// Must be at least 1, or the scan loops in search never advance.
	/// </summary>
	public int pixelSkip; // number of pixels to skip for each search

	public Image cursor;
	public Image cursor2;
	public Image cursor3;
	public Text status;

	private Vector3 cursorPos = Vector3.zero;
	private Vector3 tpos = Vector3.zero;

	private Vector2 scaleCam = Vector2.one;
	private bool set_scale = false;

	/// <summary>
	/// Per-channel limits on the centre sample: red and green must not exceed these, and blue must
	/// reach at least B_valus.
	/// </summary>
	public float R_valus;
	public float G_valus;
	public float B_valus;

	/// <summary>
	/// Probe spacing in pixels around each candidate; width / 2 uses integer division, so a width
	/// of 5 gives a half-step of 2.
	/// </summary>
	public int width;
	/// <summary>
	/// Bounds on the squared RGB magnitude r²+g²+b², which ranges from 0 to 3 for colours in 0..1.
	/// </summary>
	public float intesnity_maximum;
	public float intesnity_miniimum;

	public int user_x;
	public int user_y;

	/// <summary>
	/// Proximity allowance used when accepting the second and third points.
	/// </summary>
	public int next_point_width;

	// Use this for initialization
	void Start()
	{
		webcamTexture = new WebCamTexture();
		webcamTexture.Play();
		image.texture = webcamTexture;
	}

	void OnDestroy()
	{
		if (webcamTexture != null)
		{
			webcamTexture.Stop();
			Destroy(webcamTexture);
		}
	}

	// Update is called once per frame
	void Update()
	{
		// search runs before the scale is settled, so the first frames place cursors with the
		// default scale of one.
		search();
		if (!set_scale)
		{
			RectTransform rt = image.GetComponent<RectTransform>();
			// Example: a RawImage 1280 wide over a 640-pixel feed gives a scale of 2 on x.
			float x = rt.sizeDelta.x / webcamTexture.width;
			float y = rt.sizeDelta.y / webcamTexture.height;
			scaleCam = new Vector2(x, y);
			// The scale stays open to recomputation until the camera reports a width above 16;
			// after that it is fixed.
			if (webcamTexture.width > 16)
			{
				set_scale = true;
			}
		}
	}

	void search()
	{
		Color[] pixels = webcamTexture.GetPixels(0, 0, webcamTexture.width, webcamTexture.height);

		int x = 0, y = 0;

		// Best squared colour distance so far; each accepted sample lowers it, so later samples
		// must be closer to target to pass.
		float dist = 999999.9f;
		float d = 0;
		float diffr, diffg, diffb;

		int offset = 0;

		float diffr1, diffg1, diffb1;

		int x2 = 0, y2 = 0;
		int x3 = 0, y3 = 0;

		float curr;
		float curg;
		float curb;
		float mag;

		// search the entired image

		for (int yy = 0; yy < webcamTexture.height; yy += pixelSkip)
		{
			// GetPixels lays rows out from the bottom up, so a row starts at yy times the texture
			// width; offset then advances by pixelSkip along the row in step with xx.
			offset = yy * webcamTexture.width;

			for (int xx = 0; xx < webcamTexture.width; xx += pixelSkip)
			{
				curr = pixels[offset].r;
				curg = pixels[offset].g;
				curb = pixels[offset].b;

				// Squared magnitude of the sample colour, checked against the intensity bounds.
				mag = curr * curr + curg * curg + curb * curb;

				diffr = target.r - pixels[offset].r;
				diffg = target.g - pixels[offset].g;
				diffb = target.b - pixels[offset].b;

				// Squared Euclidean distance from target; no square root is taken because the
				// value is only compared.
				d = diffr * diffr + diffg * diffg + diffb * diffb;

				// check the distance relative to the target
				// keep track of first three points found
				if ((d < dist)
					&& (mag >= intesnity_miniimum)
					&& (mag <= intesnity_maximum)
					&& (pixels[offset].r <= R_valus)
					&& (pixels[offset].g <= G_valus)
					&& (pixels[offset].b >= B_valus)
					&& (offset - webcamTexture.width * (width / 2) + width / 2 >= 0)
					&& (offset + webcamTexture.width * (width / 2) + width / 2 < pixels.Length)
					&& (offset + width < pixels.Length))
				{
					// First neighbour probe: width / 2 rows below and width / 2 columns right of
					// the candidate. The bounds tests in the enclosing condition keep this index
					// and the other two probe indices inside the array. Example: width 10 on a
					// 640-wide feed reads offset - 3200 + 5.
					curr = pixels[offset - webcamTexture.width * (width / 2) + width / 2].r;
					curg = pixels[offset - webcamTexture.width * (width / 2) + width / 2].g;
					curb = pixels[offset - webcamTexture.width * (width / 2) + width / 2].b;

					mag = curr * curr + curg * curg + curb * curb;

					diffr1 = target.r - pixels[offset - webcamTexture.width * (width / 2) + width / 2].r;
					diffg1 = target.g - pixels[offset - webcamTexture.width * (width / 2) + width / 2].g;
					diffb1 = target.b - pixels[offset - webcamTexture.width * (width / 2) + width / 2].b;

					// Each probe must also beat dist and sit inside the intensity bounds, while
					// the per-channel limits are still tested on the centre sample.
					d = diffr1 * diffr1 + diffg1 * diffg1 + diffb1 * diffb1;
					if ((d < dist)
						&& (mag >= intesnity_miniimum)
						&& (mag <= intesnity_maximum)
						&& (pixels[offset].r <= R_valus)
						&& (pixels[offset].g <= G_valus)
						&& (pixels[offset].b >= B_valus))
					{
						// Second probe: width pixels to the right, counted along the flat array.
						curr = pixels[offset + width].r;
						curg = pixels[offset + width].g;
						curb = pixels[offset + width].b;

						mag = curr * curr + curg * curg + curb * curb;

						diffr1 = target.r - pixels[offset + width].r;
						diffg1 = target.g - pixels[offset + width].g;
						diffb1 = target.b - pixels[offset + width].b;

						d = diffr1 * diffr1 + diffg1 * diffg1 + diffb1 * diffb1;
						if ((d < dist)
							&& (mag >= intesnity_miniimum)
							&& (mag <= intesnity_maximum)
							&& (pixels[offset].r <= R_valus)
							&& (pixels[offset].g <= G_valus)
							&& (pixels[offset].b >= B_valus))
						{
							// Third probe: width / 2 rows above and width / 2 columns right.
							curr = pixels[offset + webcamTexture.width * (width / 2) + width / 2].r;
							curg = pixels[offset + webcamTexture.width * (width / 2) + width / 2].g;
							curb = pixels[offset + webcamTexture.width * (width / 2) + width / 2].b;

							mag = curr * curr + curg * curg + curb * curb;

							diffr1 = target.r - pixels[offset + webcamTexture.width * (width / 2) + width / 2].r;
							diffg1 = target.g - pixels[offset + webcamTexture.width * (width / 2) + width / 2].g;
							diffb1 = target.b - pixels[offset + webcamTexture.width * (width / 2) + width / 2].b;

							d = diffr1 * diffr1 + diffg1 * diffg1 + diffb1 * diffb1;
							if ((d < dist)
								&& (mag >= intesnity_miniimum)
								&& (mag <= intesnity_maximum)
								&& (pixels[offset].r <= R_valus)
								&& (pixels[offset].g <= G_valus)
								&& (pixels[offset].b >= B_valus))
							{
								// A coordinate pair of (0, 0) marks a point as unset, so the slots
								// fill in order: first, second, third.
								if (x == 0 && y == 0)
								{
									x = xx;
									y = yy;
								}
								else if (x2 == 0 && y2 == 0)
								{
									// The second point is taken only if xx is below x +
									// next_point_width or x - next_point_width, and likewise for
									// yy against y. Otherwise this sample still lowers dist but no
									// point moves.
									if (((x + next_point_width > xx) || (x - next_point_width > xx)) && ((y + next_point_width > yy) || (y - next_point_width > yy)))
									{
										x2 = xx;
										y2 = yy;
									}
								}
								else if (x3 == 0 && y3 == 0)
								{
									if (((x2 + next_point_width > xx) || (x2 - next_point_width > xx)) && ((y2 + next_point_width > yy) || (y2 - next_point_width > yy)))
									{
										x3 = xx;
										y3 = yy;
									}
								}

								// dist takes the distance of the last probe, not the centre
								// sample.
								dist = d;
							}
						}
					}
				}
				offset += pixelSkip;
			}
		}

		// Shifts the grid coordinate so the image centre is zero, then scales it to UI units.
		// Example: x = 480 on a 640-wide feed with scale 2 gives (480 - 320) × 2 = 320.
		tpos.x = (x - 0.5f * webcamTexture.width) * scaleCam.x;
		tpos.y = (y - 0.5f * webcamTexture.height) * scaleCam.y;

		cursor.transform.localPosition = tpos;

		// An unset point stays at grid (0, 0), which maps to half the image size left of and below
		// the centre.
		tpos.x = (x2 - 0.5f * webcamTexture.width) * scaleCam.x;
		tpos.y = (y2 - 0.5f * webcamTexture.height) * scaleCam.y;

		cursor2.transform.localPosition = tpos;

		tpos.x = (x3 - 0.5f * webcamTexture.width) * scaleCam.x;
		tpos.y = (y3 - 0.5f * webcamTexture.height) * scaleCam.y;

		cursor3.transform.localPosition = tpos;
	}
}
