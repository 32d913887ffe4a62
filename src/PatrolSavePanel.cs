/*
 * Manages four patrol save slots, numbered 0 to 3 in ProfileService. On enable it records which of
 * the patrol, password and action panels were active, hides them along with the main back button,
 * and OnBackButton restores just those panels before deactivating itself. Each save button plays a
 * sound, rebuilds patrolData, serializes it to JSON and stores it in its slot; each delete button
 * removes its slot. Update re-reads storage every frame through RefreshButtons, so the Loaded
 * flags and the slot visuals always follow ProfileService rather than the values the button
 * handlers set.
 */
using UnityEngine;
using UnityEngine.UI;

public class PatrolSavePanel : MonoBehaviour
{
    [SerializeField] private Image BlueButtonImage_1;
    [SerializeField] private Image BlueButtonImage_2;
    [SerializeField] private Image BlueButtonImage_3;
    [SerializeField] private Image BlueButtonImage_4;
    [SerializeField] private Button DeleteButton_1;
    [SerializeField] private Button DeleteButton_2;
    [SerializeField] private Button DeleteButton_3;
    [SerializeField] private Button DeleteButton_4;
    /// <summary>
    /// Public, but RefreshButtons overwrites these four flags every frame from
    /// ProfileService.HasPatrol.
    /// </summary>
    public bool ActionOneLoaded;
    public bool ActionTwoLoaded;
    public bool ActionThreeLoaded;
    public bool ActionFourLoaded;

    [SerializeField] private GameObject PatrolPanel;
    [SerializeField] private GameObject PasswordPanel;
    [SerializeField] private GameObject ActionPanel;
    [SerializeField] private GameObject MainPanelBackButton;

    public PatrolData patrolData;

    private bool ActionPannelWasOn;
    private bool PasswordPannelWasOn;
    private bool PatrolPannelWasOn;

    /// <summary>
    /// Each panel's state is read before it is switched off; reversing the order would record every
    /// panel as off and OnBackButton would restore none. activeInHierarchy is false when a parent
    /// is inactive too.
    /// </summary>
    void OnEnable()
    {
        PatrolPannelWasOn = PatrolPanel.activeInHierarchy;
        PatrolPanel.SetActive(false);
        PasswordPannelWasOn = PasswordPanel.activeInHierarchy;
        PasswordPanel.SetActive(false);
        ActionPannelWasOn = ActionPanel.activeInHierarchy;
        ActionPanel.SetActive(false);
        MainPanelBackButton.SetActive(false);
    }

    void Update()
    {
        RefreshButtons();
    }

    public void OnButtonOne()
    {
        SoundService.Play("GenericButton");
        // Refreshes patrolData before it is serialized, so the saved JSON reflects the current
        // patrol settings.
        patrolData.GenerateData();
        SimpleJSON.JSONNode patrolJSON = patrolData.GenerateJSON();
        ProfileService.SavePatrol(0, patrolJSON);
        ActionOneLoaded = true;

    }

    public void OnButtonTwo()
    {
        SoundService.Play("GenericButton");
        patrolData.GenerateData();
        SimpleJSON.JSONNode patrolJSON = patrolData.GenerateJSON();

        ProfileService.SavePatrol(1, patrolJSON);

        ActionTwoLoaded = true;
    }

    public void OnButtonThree()
    {
        SoundService.Play("GenericButton");
        patrolData.GenerateData();
        SimpleJSON.JSONNode patrolJSON = patrolData.GenerateJSON();
        ProfileService.SavePatrol(2, patrolJSON);
        ActionThreeLoaded = true;
    }

    public void OnButtonFour()
    {
        SoundService.Play("GenericButton");
        patrolData.GenerateData();
        SimpleJSON.JSONNode patrolJSON = patrolData.GenerateJSON();
        ProfileService.SavePatrol(3, patrolJSON);
        ActionFourLoaded = true;
    }

    public void OnDeleteButtonOne()
    {
        SoundService.Play("GenericButton");
        // Clears slot 0; the next RefreshButtons hides its highlight image and delete button.
        ProfileService.RemovePatrol(0);
        ActionOneLoaded = false;

    }

    public void OnDeleteButtonTwo()
    {
        SoundService.Play("GenericButton");
        ProfileService.RemovePatrol(1);
        ActionTwoLoaded = false;
    }

    public void OnDeleteButtonThree()
    {
        SoundService.Play("GenericButton");
        ProfileService.RemovePatrol(2);
        ActionThreeLoaded = false;
    }

    public void OnDeleteButtonFour()
    {
        SoundService.Play("GenericButton");
        ProfileService.RemovePatrol(3);
        ActionFourLoaded = false;
    }

    public void OnBackButton()
    {
        SoundService.Play("GenericButton");
        // Only panels that were active when this panel opened are turned back on.
        if (PatrolPannelWasOn)
        {
             PatrolPanel.SetActive(true);
        }
        if (PasswordPannelWasOn)
        {
            PasswordPanel.SetActive(true);
        }
        if (ActionPannelWasOn)
        {
            ActionPanel.SetActive(true);
        }
        // The main back button is reactivated unconditionally, unlike the three panels.
        MainPanelBackButton.SetActive( true );
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Each slot shows its blue highlight and its delete button only while ProfileService reports a
    /// stored patrol for that index.
    /// </summary>
    private void RefreshButtons()
    {
        ActionOneLoaded = ProfileService.HasPatrol(0);
        ActionTwoLoaded = ProfileService.HasPatrol(1);
        ActionThreeLoaded = ProfileService.HasPatrol(2);
        ActionFourLoaded = ProfileService.HasPatrol(3);

        if (ActionOneLoaded)
        {
            BlueButtonImage_1.gameObject.SetActive(true);
            DeleteButton_1.gameObject.SetActive(true);
        }
        else
        {
            BlueButtonImage_1.gameObject.SetActive(false);
            DeleteButton_1.gameObject.SetActive(false);
        }
        if (ActionTwoLoaded)
        {
            BlueButtonImage_2.gameObject.SetActive(true);
            DeleteButton_2.gameObject.SetActive(true);
            
        }
        else
        {
            BlueButtonImage_2.gameObject.SetActive(false);
            DeleteButton_2.gameObject.SetActive(false);
        }
        if (ActionThreeLoaded)
        {
            BlueButtonImage_3.gameObject.SetActive(true);
            DeleteButton_3.gameObject.SetActive(true);
        }
        else
        {
            BlueButtonImage_3.gameObject.SetActive(false);
            DeleteButton_3.gameObject.SetActive(false);
        }
        if (ActionFourLoaded)
        {
            BlueButtonImage_4.gameObject.SetActive(true);
            DeleteButton_4.gameObject.SetActive(true);
        }
        else
        {
            BlueButtonImage_4.gameObject.SetActive(false);
            DeleteButton_4.gameObject.SetActive(false);
        }

    }
}
