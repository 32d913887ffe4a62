/*
 * Holds the player's item counts and power-up flags on a component kept across scene loads. Its
 * shared random generator is created in Start, so it is null until then.
 */
using UnityEngine;
using System;

//This is simply a class to hold our item data, for persistence

public class PersistentItemData : MonoBehaviour {

    public System.Random ItemRandom;
    public UesableItems PlayersItems;
    public UesablePowerUps PlayersPowerUps;

    void Start () {
        DontDestroyOnLoad(this);
        ItemRandom = new System.Random();
	}
}

[System.Serializable]
public class UesableItems {
    public int stunGrenadeCount;
    public int ionGrenadeCount;
    public int thermalDetonatorCount;

    public int targetingDataCardCount;
    public int passcodeDataCardCount;

    public int scrapCount;

    public UesableItems() { //Empty initializer
    }
}

/// <summary>
/// Each power-up array has four slots, and each getter reads one slot across all four arrays in the
/// order armorUp, attackUp, difficultyUp, difficultyDown. With only attackUp[2] set, getStrikeInfo
/// returns false, true, false, false.
/// </summary>
[System.Serializable]
public class UesablePowerUps {          //AU, ATK, DU, DD
    public bool[] armorUp = new bool[4];
    public bool[] attackUp = new bool[4];
    public bool[] difficultyUp = new bool[4];
    public bool[] difficultyDown = new bool[4];

    public UesablePowerUps() { //Empty initializer
    }

    public bool[] getAttackInfo() {

        return new bool[] {armorUp[0],attackUp[0],difficultyUp[0],difficultyDown[0]};

    }
    public bool[] getDestroyInfo() {

        return new bool[] { armorUp[1], attackUp[1], difficultyUp[1], difficultyDown[1] };

    }
    public bool[] getStrikeInfo() {

        return new bool[] { armorUp[2], attackUp[2], difficultyUp[2], difficultyDown[2] };

    }
    public bool[] getHackInfo() {
        
        return new bool[] { armorUp[3], attackUp[3], difficultyUp[3], difficultyDown[3] };

    }

    //for debug purposes
    public void Reset() {
        // Fresh arrays start all false, so this clears every flag.
        armorUp = new bool[4];
        attackUp = new bool[4];
        difficultyUp = new bool[4];
        difficultyDown = new bool[4];
    }
}
