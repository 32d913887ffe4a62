/*
 * Lets the player step through grid-size sprites, showing the current sprite and its trimmed name.
 * Each arrow button is disabled at its end of the list.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Animator))]
public class MissionSelectUIManager : MonoBehaviour
{
    [SerializeField]
    private Animator animator;
    [SerializeField]
    private Image currentGridSprite;
    [SerializeField]
    private Text currentGridText;
    [SerializeField]
    private Button backButton, forwardButton;

    [SerializeField]
    private Sprite[] gridsSprites;
    [SerializeField]
    private int gridsCurrentIndex = 0;

    void Start()
    {
        // An empty sprite array makes this throw at index 0.
        SetUpCurrentGrid();
        backButton.interactable = (gridsCurrentIndex > 0);
        forwardButton.interactable = (gridsCurrentIndex < gridsSprites.Length - 1);
    }

    /// <summary>
    /// The index stays within 0 to Length - 1. A press at either end only refreshes the display.
    /// </summary>
    public void TraverseGridSizes(bool forward)
    {
        if (gridsCurrentIndex > 0 && forward == false)
        {
            gridsCurrentIndex--;
        }
        else if (gridsCurrentIndex < gridsSprites.Length - 1 && forward == true)
        {
            gridsCurrentIndex++;
        }
        SetUpCurrentGrid();

        backButton.interactable = (gridsCurrentIndex > 0);
        forwardButton.interactable = (gridsCurrentIndex < gridsSprites.Length - 1);
    }

    //We always trim off the 5 first letters of the sprites (BBox_) to leave just the grid size
    private void SetUpCurrentGrid()
    {
        currentGridSprite.sprite = gridsSprites[gridsCurrentIndex];
        // Names shorter than five characters make Substring throw.
        currentGridText.text = gridsSprites[gridsCurrentIndex].name.Substring(5);
    }
}
