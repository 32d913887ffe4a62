/*
 * Empty ScriptableObject base type for tag assets; it holds no data.
 */
using UnityEngine;

public class SO_TAG : ScriptableObject { }
