/*
 * A data class pairing a start time and duration with a list of command strings.
 */
using UnityEngine;
using System.Collections.Generic;

public class BlingPacket {
public float timeStart;
public float duration;

public List<string> listCommands = new List<string>();
}
