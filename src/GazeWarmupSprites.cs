/*
 * Shows gaze charge progress as a sequence of sprites. On gaze enter, the renderer appears with
 * the first sprite; on each target update, the target's completion is mapped to a sprite step.
 * When the last step is reached, it releases the target's WaitForAnimation hold and hides the
 * renderer.
 */
using UnityEngine;
using System;

public class GazeWarmupSprites : MonoBehaviour
{

    public SpriteRenderer chargingImage;

    [Range(0, 1)]
    public float PercentDone;

    [SerializeField]
    private Sprite[] chargingSprites;
    int currentSpriteIndex = 0;

    GazeObject gazeObject;
    GazeMicroActionTarget gazeMicroAction;

    public bool IsOn;

    // Use this for initialization
    void OnEnable()
    {
        PercentDone = 0;
        if (gazeObject == null)
        {
            gazeObject = GetComponentInParent<GazeObject>();
        }
        gazeObject.OnGazeEnter += OnStartCharging;

        if (gazeMicroAction == null)
        {
            gazeMicroAction = GetComponentInParent<GazeMicroActionTarget>();
        }
        gazeMicroAction.OnGazeUpdate += OnChargeUpdate;

        if (chargingImage != null)
        {
            chargingImage.enabled = false;
            // Assigning inside the index expression also resets the tracked step to 0.
            chargingImage.sprite = chargingSprites[currentSpriteIndex = 0];
        }
    }

    void OnDisable()
    {
        gazeObject.OnGazeEnter -= OnStartCharging;
        gazeMicroAction.OnGazeUpdate -= OnChargeUpdate;

        if (chargingImage != null)
        {
            chargingImage.enabled = false;
        }
    }

    // Use this for initialization
    void Start()
    {
        PercentDone = 0;
        if (chargingImage == null)
        {
            chargingImage = GetComponent<SpriteRenderer>();
        }
        chargingImage.sprite = chargingSprites[currentSpriteIndex = 0];
        chargingImage.enabled = false;

    }

    public void OnStartCharging()
    {
        chargingImage.enabled = true;
        chargingImage.sprite = chargingSprites[currentSpriteIndex = 0];
    }

    public void OnChargeUpdate()
    {
        // Truncates to whole steps. With 5 sprites and completion 0.6, 0.6 × 4 = 2.4 gives step 2
        // and PercentDone 0.5; only a completion of 1 gives step 4 and PercentDone 1.
        int SpriteInt = (int)(gazeMicroAction.GetCompletionPercentage * (chargingSprites.Length - 1));//rounds down
        PercentDone = (float)SpriteInt / (float)(chargingSprites.Length - 1);
        if (PercentDone >= 1)
        {
            // Clearing the hold lets the target fire on its next update.
            gazeMicroAction.WaitForAnimation = false;
            OnStopCharging();
        }
        // The shown sprite advances at most one step per update, so a jump of several steps
        // catches up over that many frames.
        if (currentSpriteIndex < SpriteInt)
        {
            chargingImage.sprite = chargingSprites[++currentSpriteIndex];
        }
    }

    public void OnStopCharging()
    {
        currentSpriteIndex = 0;
        chargingImage.sprite = chargingSprites[currentSpriteIndex];
        chargingImage.enabled = false;

    }
}
