/*
 * Starts or stops the bracket blings on all four corner objects together. IsOn makes each call act
 * only on a change of state, so repeated on or off calls play nothing more.
 */
using UnityEngine;

public class TacticalButtonPulse : MonoBehaviour
{
    public bool IsOn = false;

    public GameObject leftTop;
    public GameObject rightTop;
    public GameObject leftBot;
    public GameObject rightBot;
    public void on()
    {
        if(!this.IsOn)
        { 
            BlingMaster.PlayBling("BracketStart", this.leftTop);
            BlingMaster.PlayBling("BracketStart", this.rightTop);
            BlingMaster.PlayBling("BracketStart", this.leftBot);
            BlingMaster.PlayBling("BracketStart", this.rightBot);
            // The flag is set only after all four start blings, and is the only guard against
            // starting them twice.
            this.IsOn = true;

        }
    }

    public void off()
    {
        if(this.IsOn)
        {
            BlingMaster.PlayBling("BracketStop", this.leftTop);
            BlingMaster.PlayBling("BracketStop", this.rightTop);
            BlingMaster.PlayBling("BracketStop", this.leftBot);
            BlingMaster.PlayBling("BracketStop", this.rightBot);
            this.IsOn = false;

        }

    }
}
