using UnityEngine;

using ZalleRia;

namespace ZalleRia{
    public class GameServer : MonoBehaviour {
        static GameServer instance = null;

        void Awake() {
            instance = this;
        }

        // Use this for initialization
        void Start() {

        }

        // Update is called once per frame
        void Update() {

        }

        /// <summary>
        /// Private and static. It acts on whichever GameServer woke most recently.
        /// </summary>
        static void Startup() {
            instance.startup();
        }

        void startup() {
        }
    }
}
