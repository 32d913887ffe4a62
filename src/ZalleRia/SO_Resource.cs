/*
 * Empty asset type that ResourceService.Load casts loaded resources to.
 */
using UnityEngine;

namespace ZalleRia {
public class SO_Resource : ScriptableObject
{

}
}
