/*
 * Shows dialogs[0] through HelpService while the object is gazed at, and dismisses it two seconds
 * after gazing stops or once the service deactivates. A touch release stops that auto-hide and
 * shows dialogs[1], either directly or two seconds after dismissing the open dialog. The callback
 * for dialogs[1] logs the result and dismisses the dialog.
 */
using System;
using ZalleRia;
using UnityEngine;
using UnityEngine.UI;

public class DialogTest : MonoBehaviour, IGazeable {
  public HelpDialog[] dialogs;
  HelpService.Target helptarget=new HelpService.Target();
  uint help_id;
  float last_gaze;
  bool clicked_help;
    // Use this for initialization
  void Start () {
    helptarget.transform=transform;
    helptarget.offset=new Vector3(0f,1.5f,0f);
    helptarget.dialog=dialogs[0];
    help_id=0;
  }

  private void Update(){
    // A help_id of zero means no dialog is shown.
    if (help_id>0 && !clicked_help)
      if (Time.time-last_gaze>2f || !HelpService.Activated){
        hideHelp();
      }
  }

  void hideHelp(){
    HelpService.Dismiss(help_id);
    help_id=0;
  }

  public void Gazed(){
    if (help_id==0 && HelpService.Activated){ 
      helptarget.dialog=dialogs[0];
      help_id=HelpService.HelpMe(helptarget);
    }
    last_gaze=Time.time;
  }



  static Action<HelpService.TargetResult> wb;
  void showdialog1(){
    helptarget.dialog=dialogs[1];
    helptarget.Callback((tr)=>{
      Debug.Log("dialog1  returned "+tr.key+" hs_id = "+tr.hs_id+" user_id = "+tr.id);
      HelpService.Dismiss(tr.hs_id);
    });
    help_id=HelpService.HelpMe(helptarget);
  }


  public void touchUp(){
    clicked_help=true;
    if (help_id==0){
      showdialog1();
    } else {
      hideHelp();
      // Invoke finds the method by name, so renaming showdialog1 breaks this delayed call.
      Invoke("showdialog1",2f);

    }
  }
  public void touchDown(){
  }

  public void touchHold(){

  }
}
