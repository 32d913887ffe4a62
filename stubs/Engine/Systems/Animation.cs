// Engine stand-in: Animator as a holder of its parameters and of the state last Played; nothing is animated.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int m_ShortName;

        public int shortNameHash { get { return m_ShortName; } }
    }

    public class Animator : Behaviour
    {
        Dictionary<int, bool> m_Bools;   // bools and triggers
        int m_StateShort;
        int m_OwnerId;

        // A copy made by Instantiate starts from no parameters and no state, as a fresh animator.
        void Own()
        {
            if (m_OwnerId == GetInstanceID()) return;
            m_OwnerId = GetInstanceID();
            m_Bools = new Dictionary<int, bool>();
            m_StateShort = 0;
        }

        // The engine's hash of a name: CRC-32 of its UTF-8 bytes.
        static uint[] s_Table;
        public static int StringToHash(string name)
        {
            if (s_Table == null)
            {
                uint[] t = new uint[256];
                for (uint i = 0; i < 256; i++)
                {
                    uint c = i;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                    t[i] = c;
                }
                s_Table = t;
            }
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name ?? "")) crc = s_Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            return (int)(crc ^ 0xFFFFFFFFu);
        }

        public void SetBool(string name, bool value) { SetBool(StringToHash(name), value); }
        public void SetBool(int id, bool value) { Own(); m_Bools[id] = value; }
        public bool GetBool(string name) { return GetBool(StringToHash(name)); }
        public bool GetBool(int id) { Own(); bool v; return m_Bools.TryGetValue(id, out v) && v; }
        /// <summary>
        /// A trigger here is only a bool that stays true until ResetTrigger, whereas in Unity a
        /// transition that uses it clears it.
        /// </summary>
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        /// <summary>
        /// The value is dropped because this stub keeps no floats, whereas Unity stores it for the
        /// controller.
        /// </summary>
        public void SetFloat(int id, float value) { }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        /// <summary>
        /// Layer and normalizedTime are ignored.
        /// </summary>
        public void Play(string stateName, int layer, float normalizedTime)
        {
            Own();
            m_StateShort = StringToHash(stateName.Substring(stateName.LastIndexOf('.') + 1));
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Own();
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_ShortName = m_StateShort;
            return info;
        }
    }
}
