/*
 * Relays animation events from the button's back piece: it plays the disassemble bling, and on
 * completion notifies GlobalButton, starting the icon's assemble bling first.
 */
using UnityEngine;
public class GlobalButtonBack : MonoBehaviour
{
	public GameObject icon;
	public GlobalButton globalbutton;

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void disassemble()
	{
		BlingMaster.PlayBling("GlobalButtonDisassemble", gameObject);

	}
	public void disassemblecomplete()
	{
		globalbutton.disassemblecomplete();
	}
	public void assemblecomplete()
	{
		BlingMaster.PlayBling("GlobalIconAssemble", icon);
		globalbutton.assemblecomlete();
	}

}
