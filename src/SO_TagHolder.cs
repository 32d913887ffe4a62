/*
 * Component exposing a public, serialized list of SO_TAG assets.
 */
using UnityEngine;
using System.Collections.Generic;
using ZalleRia;

public class SO_TagHolder : MonoBehaviour {

    public List<SO_TAG> MyTags;
}
