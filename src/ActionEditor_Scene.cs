/*
 * Edits a text file in an input field: the file panel picks a file, load fills the editor, and
 * save writes it back or push sends it through PushService. While spaces are shown, each space
 * appears as '~'; save and push turn every '~' back into a space first, so a literal tilde cannot
 * survive in saved or pushed text.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using ZalleRia;
using System.IO;
using SimpleJSON;

public class ActionEditor_Scene : MonoBehaviour {
    public InputField fileField;
    public InputField editorField;
    public Text statusText;
   public Toggle spaceToggle;
   // Use this for initialization
   void Start() {
      ProfileService.Load(delegate (bool r) {
         NetworkService.Broadcast(true);
      });
   }

    // Update is called once per frame
    void Update() {
    }

    void load(string filePath) {
        fileField.text = filePath;
        editorField.text =  File.ReadAllText(  filePath );
        string[] parts = filePath.Split('/');
        // Shows only the part after the last '/', so "/a/b/x.action_t" gives "Loaded Action
        // x.action_t".
        statusText.text = "Loaded Action " + parts[parts.Length-1];
    }

    public void openfile() {
        FileBrowser.OpenFilePanel( "Open Action .action_t",Environment.GetFolderPath( Environment.SpecialFolder.Desktop), null, null,delegate (bool canceled, string filePath) {
            if (!canceled) {
                load(filePath);
         }
        });
    }

   public void save() {
      string[] parts = fileField.text.Split('/');
      statusText.text = "Save Action " + parts[parts.Length - 1];
      // Writes to whatever path is in fileField, so an edited path there is saved to instead of
      // the loaded one.
      File.WriteAllText(fileField.text, editorField.text.Replace('~', ' '));
      spaceToggle.isOn = false; // replace the spaces
   }

   public void push() {
      PushService.Push( editorField.text.Replace('~', ' '));
      spaceToggle.isOn = false; // replace the spaces
   }

   public void paste() {
        editorField.text = GUIUtility.systemCopyBuffer;
   }

   public void showspaces(bool s) {
       if(s) {
           editorField.text = editorField.text.Replace(' ', '~');
       } else {
           editorField.text = editorField.text.Replace('~', ' ');
       }
   }
}
