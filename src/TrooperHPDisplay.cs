/*
 * Shows hit points as a row of pip images: the first CurrentHP pips are full and the rest empty.
 * Start clamps MaxHP down to the number of pips; after that, every change clamps CurrentHP into
 * 0..MaxHP, redraws, and returns whether any HP remain.
 */
using UnityEngine;
using UnityEngine.UI;

public class TrooperHPDisplay : MonoBehaviour {
    public Image[] HealthPips;
    private int MaxHP = 10;
    public int CurrentHP = 10;
    public Sprite FullPip;
    public Sprite EmptyPip;


    // Use this for initialization
    void Start () {
        if(HealthPips.Length < MaxHP)
        {
            Debug.Log("HealthPip Array lenght < MaxHP. reseting MaxHP !!!!");
            MaxHP = HealthPips.Length;
        }
        SetHP(CurrentHP);

    }

    public bool AddHP(int Amount)
    {
        CurrentHP += Amount;
        if (CurrentHP > MaxHP)
            CurrentHP = MaxHP;
        else if (CurrentHP < 0){ CurrentHP = 0; }

        return UpdateHP();
    }

    public bool RemoveHP(int Amount)
    {
        CurrentHP -= Amount;
        if (CurrentHP > MaxHP)
            CurrentHP = MaxHP;
        else if (CurrentHP < 0) { CurrentHP = 0; }

        return UpdateHP();
    }

    public bool SetHP(int newHP)
    {
        CurrentHP = newHP;
        if (CurrentHP > MaxHP)
            CurrentHP = MaxHP;
        else if (CurrentHP < 0) { CurrentHP = 0; }

        return UpdateHP();
    }

    bool UpdateHP()
    {
        for (int i = 0; i < HealthPips.Length; i++)
        {
            // With CurrentHP 3, pips 0 to 2 are full and the rest are empty; with 0, every pip is
            // empty.
            if (i <= CurrentHP - 1){ HealthPips[i].sprite = FullPip; }
            else{ HealthPips[i].sprite = EmptyPip; }
        }
        // False only at 0 HP, since clamping never leaves CurrentHP below zero.
        if (CurrentHP - 1 < 0){ return false; }

        return true;
    }
}
