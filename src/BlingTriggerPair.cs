/*
 * A data class pairing a Bling reference with a name.
 */
using UnityEngine;

public class BlingTriggerPair {
public Bling bling;
public string name = string.Empty;
}
