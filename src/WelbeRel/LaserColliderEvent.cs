/*
 * An empty MonoBehaviour with no members; attaching it adds no behaviour.
 */
using UnityEngine;

namespace WelbeRel
{
	public class LaserColliderEvent : MonoBehaviour
	{
	}
}
