/*
 * Forwards the back object's assemble and disassemble completion calls to the owning
 * NoIconShortButton.
 */
using UnityEngine;

public class NoIconShortButtonBack : MonoBehaviour 
{
    public NoIconShortButton parent;

    public void assembleComplete()
    {
        this.parent.assembleComplete();
    }

    public void disassembleComplete()
    {
        this.parent.disassembleComplete();
    }
}
