/*
 * Holds two arrow positions and a bar speed, set in the inspector.
 */
using UnityEngine;
using ZalleRia;

public class UIElement_Background : UIElement
{
    public Vector3 arrow1_position;
    public Vector3 arrow2_position;
    
    public float barSpeed = 5.0f;

}
