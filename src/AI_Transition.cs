/*
 * Pairs a decision with the next state for each result.
 */
using System;
using UnityEngine;

[Serializable]
public class AI_Transition
{
    public AI_Decision decision;
    public AI_State trueState;
    public AI_State falseState;
}
