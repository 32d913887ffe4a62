/*
 * Holds an Animator taken from a target object and fires animator triggers chosen by index into
 * the TriggerKeys list.
 */
using UnityEngine;

namespace ZalleRia
{
    public class CoreAnimationObject : MonoBehaviour
    {
        public GameObject MyObject;
        public Animator MyAnimator;
        public AnimationTriggerKeys TriggerKeys;
        public bool isSetUp;
        public void SetUp(GameObject SpwanedObject = null)
        {
            isSetUp = true;
            if (SpwanedObject != null)
            {
                MyObject = SpwanedObject;
            }
            // Also runs when no argument is passed, reading the Animator from the MyObject that is
            // already assigned.
            MyAnimator = MyObject.GetComponent<Animator>();
        }
        public void PlayAnimationTrigger(int Key)
        {
            MyAnimator.SetTrigger(TriggerKeys.Keys[Key]);
        }
    }
}
