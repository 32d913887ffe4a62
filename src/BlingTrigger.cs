/*
 * A data class holding a name, a break duration defaulting to 30, and a wait start time.
 */
using UnityEngine;

public class BlingTrigger {
public string name = string.Empty;

public float breakDuration = 30.0f;
public float timeStartedWaiting;
}
