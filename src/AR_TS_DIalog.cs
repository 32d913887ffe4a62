/*
 * Shows a dialog tree above this object on touch up, starting from dialog 0. Button handlers
 * either dismiss the current dialog and open dialog 1 or 2, or just dismiss it. Inspector edits
 * pass the tree to DialogService.Validate.
 */
using UnityEngine;
using ZalleRia;


public class AR_TS_DIalog : MonoBehaviour
{
    bool started = false;
    int start_index = 0;
    public DialogService.DialogTree tree;
    DialogService.Target target = new DialogService.Target();


    // Use this for initialization
    void Start()
    {
        // The dialogs appear 11 units above this transform and use the tree's dialog list.
        target.transform = this.transform; target.offset = new Vector3(0, 11, 0);target.dialogs = tree.dialogs;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void touchUp()
    {
        if (!started) { showDialog(); }


    }

    void showDialog()
    {
        DialogService.First(start_index, target);
    }

    public void touchDown()
    {

    }

    public void touchHold()
    {

    }

    private void OnValidate()
    {
        DialogService.Validate(tree);
    }

    public void cheesewithdata()
    {
        Debug.Log("cheesewithdata()");
        // The current dialog is dismissed before the next one opens.
        DialogService.Dismiss();
        DialogService.First(1,target);
    }
    public void cheesewtaste()
    {
        Debug.Log("cheesewtaste()");
        DialogService.Dismiss();
        DialogService.First(2, target);
    }
    public void tasteContinue()
    {

        Debug.Log("tasteContinue()");
        DialogService.Dismiss();
    }

    public void cheesdataContinue()
    {

        Debug.Log("cheesdataContinue()");
        DialogService.Dismiss();

    }
}
