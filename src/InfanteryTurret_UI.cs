/*
 * UI button handlers that set the turret Animator's "Destroy" and "Fire" bools, which the effect
 * scripts poll, and swap which fire button is visible.
 */
using UnityEngine;

public class InfanteryTurret_UI : MonoBehaviour
{
    [SerializeField] private Animator _Animator;
    [SerializeField] private GameObject _FireStartButton;
    [SerializeField] private GameObject _FireStopButton;

    public void OnDestroyButton()
    {
        _Animator.SetBool("Destroy", true);

    }

    public void OnFireStart()
    {
        _Animator.SetBool("Fire", true);
        _FireStartButton.SetActive(false);
        _FireStopButton.SetActive(true);
    }

    public void OnFireStop()
    {
        _Animator.SetBool("Fire", false);
        _FireStartButton.SetActive(true);
        _FireStopButton.SetActive(false);
    }

    public void OnReset()
    {
        // Setting Destroy back to false lets the effect scripts clear their destroy flag, so the
        // explosion can play again.
        _Animator.SetBool("Destroy", false);
        _Animator.SetBool("Fire", false);
    }
}
