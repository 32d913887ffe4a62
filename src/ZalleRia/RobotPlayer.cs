/*
 * Asset holding a robot's connection id and index; send forwards a command and data to
 * ServerService.SendBinary for that id.
 */
using UnityEngine;
using SimpleJSON;

namespace ZalleRia {
    public class RobotPlayer : ScriptableObject {
        public string id = string.Empty;
        public int index = -1;

        [SerializeField, TextArea(3, 10)]
        string Description;

        public void send(ushort cmd, byte[] data) {
            ServerService.SendBinary(this.id, cmd, data);
        }
    }
}
