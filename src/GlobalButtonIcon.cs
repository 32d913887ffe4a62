/*
 * Clickable icon of a GlobalButton: its collider stays off until assembleDone asks the button to
 * assemble its text and starts accepting taps, and hide disables it before the hide bling.
 */
using UnityEngine;

public class GlobalButtonIcon : MonoBehaviour
{
	public GlobalButton globalbutton;
	bool active = false;
	BoxCollider bc;
	void Awake()
	{
		bc = this.GetComponent<BoxCollider>();
		bc.enabled = false;
	}
	private void Start()
	{

	}
	void OnDestroy()
	{

	}
	private void Update()
	{
	}
	public bool Active
	{
		get
		{
			return active;
		}
		set
		{
			active = value;
		}
	}
	public void assembleDone()
	{
		globalbutton.assmbleText();
		active = true;
		bc.enabled = true;
	}
	public void hideComplete()
	{
		globalbutton.iconHideComplete();
	}

	public void hide()
	{
		bc.enabled = false;
		BlingMaster.PlayBling("GlobalIconHide", gameObject);
	}
	public void tapped()
	{
		if (active)
		{
			// A true result consumes the tap, and clearing active ignores further taps until the
			// next assembleDone.
			if (globalbutton.tapped())
			{
				// if you tap hard and fast, you will call tapped from globalbutton quick, quite ok. 
				active = false;
			}
		}
	}
}
