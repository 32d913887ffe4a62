/*
 * Holds a set index and a robot manager reference for inspector wiring.
 */
using UnityEngine;
using UnityEngine.UI;

public class CreateAction_UI_Set : MonoBehaviour
{
    public int SetIndex;

    public Robot_Manager RobotManager;

}
