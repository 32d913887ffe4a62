using UnityEngine;
using UnityEngine.UI;

public class CFListboxItem : MonoBehaviour
{
    public UnityEngine.UI.Image back;

    Color selected;
    Color unselected;

    void Start()
    {
        selected = back.color;
        selected.a = 1;
        unselected = back.color;
        unselected.a = 0;

        unselect();
    }

    /// <summary>
    /// Highlights a list row by switching its background between the inspector color at full
    /// opacity and the same color fully transparent. disable turns off the row's BoxCollider so
    /// that it stops taking touches.
    /// </summary>
    public void select() {
        back.color = selected;
    }

    public void unselect () {
        back.color = unselected;
    }

    public void disable ()
    {
        this.gameObject.GetComponent<BoxCollider>().enabled = false;
    }
}
