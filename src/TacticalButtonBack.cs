/*
 * A back plate that plays assemble and disassemble blings and stores one callback, which both
 * completion methods invoke. Each new assemble or disassemble replaces any callback still pending.
 * Temp keeps PlayBling's return value from the last assemble.
 */
using UnityEngine;
using System;

public class TacticalButtonBack : MonoBehaviour
{

    System.Action<bool> callback;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    public bool Temp;
    public void assemble (System.Action<bool> callback_)
    {
        print("assemble Called " + this.transform.parent.name);
        this.callback = callback_;
        Temp = BlingMaster.PlayBling("TacticalButtonAssemble", this.gameObject);
    }

    public void disassemble(System.Action<bool> callback_)
    {

        this.callback = callback_;
        BlingMaster.PlayBling("TacticalButtonDisassemble", this.gameObject);
    }

    public void disassembleComplete()
    {
        if (this.callback != null)
        {
            this.callback(true);
        }
    }

    /// <summary>
    /// Either completion method runs whichever callback was stored last, regardless of which call
    /// stored it.
    /// </summary>
    public void assembleComplete()
    {
        if (this.callback != null)
        {
            this.callback(true);
        }
    }
    
}
