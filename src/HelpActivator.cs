using UnityEngine;
using UnityEngine.UI;
using ZalleRia;
public class HelpActivator : MonoBehaviour
{
    public Image icon;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    public void touchUp()
    {
        // The icon is white when Toggle returns true and red when it returns false.
        bool state = ZalleRia.HelpService.Toggle();

        if (state)
            icon.color = Color.white;
        else
            icon.color = Color.red;

    }
}
