/*
 * An AI state asset holding a reference to a UI container object.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "AI/Connectivity/State")]
public class AIConnectivityState : AI_State
{
    public GameObject ui_container;
}
