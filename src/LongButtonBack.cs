/*
 * Forwards the back piece's assembly and disassembly animation events to the owning LongButton.
 */
using UnityEngine;

public class LongButtonBack : MonoBehaviour
{

	public LongButton parent;
	public void assembleComplete()
	{
		parent.assembleComplete();
	}
	public void disassembleComplete()
	{
		parent.disassembleComplete();
	}//End disassembleComplete

}
