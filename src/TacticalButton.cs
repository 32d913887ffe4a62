/*
 * A button that shows one icon from the icons table over an animated back. show(Icon) records the
 * previous icon and, when the icon changes, picks a path in show(Sprite). A missing sprite hides
 * the button, and a move between two ring icons swaps the icon in place. A fresh assemble runs
 * when nothing was shown; otherwise the button hides, and the disassemble callback reassembles
 * with next_icon. The collider is enabled only once an icon is up, and tapped passes taps to the
 * stored callback.
 */
using UnityEngine;
using System;

public class TacticalButton : MonoBehaviour
{
    public enum Icon { 
        NONE,
        NEXT_RING,
        START_RING,
        STOP_RING,
        IDENTIFY,
        CONTINUE,
        FALLBACK,
        FIRE,
        GAZE,
        GAZE_HELP,
        MAP,
        MOVE,
        NO_GAZE,
        STOP
    };
    System.Action<bool> callback;
    BoxCollider bc;
    public Icon current = Icon.NONE;
    /// <summary>
    /// last_icon is the icon before the latest show. next_icon is the icon to assemble once the
    /// running disassemble finishes, with NONE meaning none is pending.
    /// </summary>
    Icon last_icon = Icon.NONE;
    Icon next_icon  = Icon.NONE;

    [Serializable]
    public class TacticalIcon
    {
        public Icon icon;
        public Sprite sprite;
    }
    
    public TacticalIcon[] icons;
    public TacticalButtonBack buttonBack;
    public TacticalButtonGlow buttonGlow;
    public TacticalButtonIcon buttonIcon;
    public TacticalButtonPulse buttonPulse;
    void Awake()
    {
        bc = this.GetComponent<BoxCollider>();
        bc.enabled = false;
    }

    /// <summary>
    /// Linear search in which the first matching entry wins. It returns null when the icon has no
    /// entry, which makes show hide the button.
    /// </summary>
    private Sprite find(Icon icon)
    {
        for(int i = 0; i < icons.Length; i++)
        {
            if(icons[i].icon == icon)
            {
                return icons[i].sprite;
            }
        }
        return null;
    }

    private bool isRingButton(Icon icon)
    {
        return icon == Icon.NEXT_RING || icon == Icon.START_RING || icon == Icon.STOP_RING;
    }
    public void show(Icon icon, System.Action<bool> callback_, bool ghosted = false)
    {
        Debug.Log("TacticalButton.show " + icon.ToString() + "current = " + current.ToString() );

        this.callback = callback_;
        this.last_icon = current;
        // Showing the same icon again only replaces the callback and plays no animation.
        if (this.current != icon)
        {
            this.current = icon;
            // Example: START_RING to NEXT_RING swaps in place, while START_RING to FIRE hides and
            // then reassembles.
            show(find(icon), callback_, isRingButton(this.last_icon) && isRingButton(this.current));
        }
    }

    public void show(Sprite sprite_, System.Action<bool> callback_, bool swap_only = false)
    {
        print("Show " + this.transform.name + " Start");
        this.callback = callback_;
        if (sprite_ == null)
        {
            print(" Sprite == Null");
            this.next_icon = Icon.NONE;
            hide();
        }
        else if (swap_only)
        {
            // Only an in-place swap also plays the glow bling.
            this.next_icon = Icon.NONE;
            this.buttonIcon.show(sprite_);
            this.bc.enabled = true;
            glow();
            
        }
        else if(this.last_icon == Icon.NONE)
        {
            this.next_icon = Icon.NONE;
            bc.enabled = false;
            this.buttonBack.assemble((bool r)=>{
                this.buttonIcon.show(sprite_);
                this.bc.enabled = true;
            });
        }
        else
        {
            // Stores the new icon for hide's disassemble callback to reassemble with.
            this.next_icon = this.current;
            hide();
        }
    }


    public void hide()
    {
        this.buttonIcon.hide();
        this.bc.enabled = false;
        this.buttonBack.disassemble((bool r) => {
            // With nothing pending, the button ends empty and both icons reset to NONE, so the
            // next show assembles from scratch.
            if (this.next_icon != Icon.NONE)
            {
                this.buttonBack.assemble((bool c) =>{
                    this.buttonIcon.show(find(this.next_icon));
                    this.bc.enabled = true;
                    this.next_icon = Icon.NONE;
                    
                });
            }
            else
            {
                this.current = Icon.NONE;
                this.last_icon = Icon.NONE;
            }
        });      
    }

    public void glow()
    {
        this.buttonGlow.glow();
    }

    public void pulse()
    {
        this.buttonPulse.on();
    }
    public void unpulse()
    {
        this.buttonPulse.off();
    }

    void tapped()
    {
        if (this.callback != null)
        {
            Debug.Log(this.transform.name + " Pressed!!!!");
            this.callback(true);
        }
    }


}
