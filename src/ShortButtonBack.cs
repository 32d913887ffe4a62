/*
 * Forwards the back object's assemble and disassemble completion calls to the owning ShortButton.
 */
using UnityEngine;

public class ShortButtonBack : MonoBehaviour 
{
    public ShortButton parent;

    public void assembleComplete()
    {
        this.parent.assembleComplete();
    }

    public void disassembleComplete()
    {
        this.parent.disassembleComplete();
    }
}
