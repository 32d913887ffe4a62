/*
 * A plain data class of six floats; sx, sy and a default to 1 and the rest to 0.
 */
using System.Xml.Serialization;
using UnityEngine;

public class BlingInfo {
public float x;
public float y;

public float r;

public float sx = 1.0f;
public float sy = 1.0f;

public float a = 1.0f;
}
