/*
 * Builds binary command packets and reads fields back out of received ones. A packet starts with a
 * size byte, then command and sub-command bytes, then fields appended in order: fixed-width
 * numbers in this host's byte order, and strings as a length byte, ASCII characters and a null.
 * send fills in the size byte and passes a trimmed copy to ServerService.SendRaw. The static
 * readers take absolute offsets, so each subclass's reader offsets must match the order its
 * constructor appends fields.
 */
using UnityEngine;
using System;
using System.Text;

namespace ZalleRia {
    public class NetworkLaunchScene : NetworkPackage {
        public NetworkLaunchScene(string scene_name): base(1, 4) {
            addString(scene_name);
        }

        public static string scene(byte[] b) {
            // The scene name is the first field, so its length byte sits at offset 3.
            return StringAtIndex(3, b);
        }
    }

    public class NetworkPackage {
        public byte size;
        public byte cmd;
        public byte sub;
        /// <summary>
        /// Next free position in send_bytes, which is also the packet length so far.
        /// </summary>
        private int index;
        private int current_array_size = 64;
        private byte[] send_bytes;

        public NetworkPackage(byte cmd_, byte sub_) {
            send_bytes = new byte[current_array_size];
            cmd = cmd_;
            sub = sub_;
            index = 1; //first byte will store size of command
            this.addByte(cmd);
            this.addByte(sub);
        }

        /// <summary>
        /// Rewinds to just after command and sub so the packet can be refilled.
        /// </summary>
        public void reset() {
            this.index = 1; //first byte will store size of command
            send_bytes[0] = 0;
            this.addByte(cmd);
            this.addByte(sub);
        }

        public void send(string id) {
            // The size counts itself, e.g. a packet with only command and sub sends [3, cmd, sub].
            send_bytes[0] = (byte)index;
            byte[] tosend = new byte[index];
            Array.Copy(send_bytes, tosend, index);
            ServerService.SendRaw(id, tosend);
        }

        public void addByte(byte b) {
            send_bytes[index] = b;
            index++;
        }

        public void addFloat(float f) {
            byte[] bytes = BitConverter.GetBytes(f);
            // Writes four bytes in this host's byte order, the same order FloatAtIndex reads back.
            Array.Copy(bytes, 0, send_bytes, index, bytes.Length);
            index += bytes.Length;
        }

        public void addShort(short s) {
            byte[] bytes = BitConverter.GetBytes(s);
            Array.Copy(bytes, 0, send_bytes, index, bytes.Length);
            index += bytes.Length;
        }

        public void addUShort(ushort us) {
            byte[] bytes = BitConverter.GetBytes(us);
            Array.Copy(bytes, 0, send_bytes, index, bytes.Length);
            index += bytes.Length;
        }

        public void addUInt(uint n) {
            byte[] bytes = BitConverter.GetBytes(n);
            Array.Copy(bytes, 0, send_bytes, index, bytes.Length);
            index += bytes.Length;
        }

        public void addInt(int n) {
            byte[] bytes = BitConverter.GetBytes(n);
            Array.Copy(bytes, 0, send_bytes, index, bytes.Length);
            index += bytes.Length;
        }

        public void addString(string s) {
            byte[] s_bytes = Encoding.ASCII.GetBytes(s);
            // Length byte plus characters plus null; growing to exactly this much fits the string.
            int needed = index + s_bytes.Length + 2;
            if (needed > current_array_size) {
                current_array_size = needed;
                Array.Resize(ref send_bytes, current_array_size);
            }
            // store includes null at end
            send_bytes[index] = (byte)(s_bytes.Length + 1);
            index++;
            Array.Copy(s_bytes, 0, send_bytes, index, s_bytes.Length);
            index += s_bytes.Length;
            send_bytes[index] = 0; // null byte
            index++;
        }

        /********* PARSING **********/

        public static string StringAtIndex(int index, byte[] b) {
            int size = (int)b[index];
            string s = Encoding.ASCII.GetString(b, index + 1, size - 1);// - 1 to skip last null character
            return s;
        }

        public static float FloatAtIndex(int index, byte[] b) {
            return BitConverter.ToSingle(b, index);
        }

        public static Vector3 Vector3AtIndex(int index, byte[] b) {
            Vector3 v = new Vector3();
            v.x = NetworkPackage.FloatAtIndex(index, b);
            v.y = NetworkPackage.FloatAtIndex(index + 4, b);
            v.z = NetworkPackage.FloatAtIndex(index + 8, b);
            return v;
        }

        public static Quaternion QuaternionAtIndex(int index, byte[] b) {
            Quaternion q = new Quaternion();
            // Read in w, x, y, z order, matching NetworkSpawnPrefab's writes.
            q.w = NetworkPackage.FloatAtIndex(index, b);
            q.x = NetworkPackage.FloatAtIndex(index + 4, b);
            q.y = NetworkPackage.FloatAtIndex(index + 8, b);
            q.z = NetworkPackage.FloatAtIndex(index + 12, b);
            return q;
        }
    }

    public class NetworkSpawnPrefab : NetworkPackage {
        public NetworkSpawnPrefab(string prefab_name, Vector3 position, Quaternion q) : base(1, 5) {
            addFloat(position.x);
            addFloat(position.y);
            addFloat(position.z);

            addFloat(q.w);
            addFloat(q.x);
            addFloat(q.y);
            addFloat(q.z);

            addString(prefab_name);
        }

        public static string prefab(byte[] b) {
            // The position takes offsets 3 to 14 and the rotation 15 to 30, so the prefab name's
            // length byte lands at 31.
            return StringAtIndex(31, b);
        }

        public static Vector3 position(byte[] b) {
            return Vector3AtIndex(3, b);
        }

        public static Quaternion quaternion(byte[] b) {
            return QuaternionAtIndex(15, b);
        }
    }
}
