// Engine stand-in: Animator as a holder of its parameters and of the state last Played; nothing is animated.
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public struct AnimatorStateInfo
    {
        internal int m_FullPath, m_ShortName, m_Tag;
        internal float m_NormalizedTime, m_Length, m_Speed;
        internal bool m_Loop;

        public int fullPathHash { get { return m_FullPath; } }
        public int shortNameHash { get { return m_ShortName; } }
        public int nameHash { get { return m_FullPath; } }
        public int tagHash { get { return m_Tag; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public float length { get { return m_Length; } }
        public float speed { get { return m_Speed; } }
        public float speedMultiplier { get { return 1f; } }
        public bool loop { get { return m_Loop; } }

        public bool IsName(string name)
        {
            int h = Animator.StringToHash(name);
            return h == m_FullPath || h == m_ShortName;
        }
        public bool IsTag(string tag) { return Animator.StringToHash(tag) == m_Tag; }
    }

    public class Animator : Behaviour
    {
        const string BaseLayer = "Base Layer.";
        Dictionary<int, bool> m_Bools;   // bools and triggers
        Dictionary<int, float> m_Floats;
        Dictionary<int, int> m_Ints;
        int m_StateFull, m_StateShort;
        float m_StateStart, m_StateStartNormalized;
        int m_OwnerId;

        // A copy made by Instantiate starts from no parameters and no state, as a fresh animator.
        void Own()
        {
            if (m_OwnerId == GetInstanceID()) return;
            m_OwnerId = GetInstanceID();
            m_Bools = new Dictionary<int, bool>();
            m_Floats = new Dictionary<int, float>();
            m_Ints = new Dictionary<int, int>();
            m_StateFull = m_StateShort = 0;
        }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public bool applyRootMotion { get; set; }
        public bool isInitialized { get { return true; } }
        public int layerCount { get { return 1; } }

        // The length, in seconds, that a Played state is taken to have for normalizedTime.
        public float stateLength { get; set; } = 1f;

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
        public void SetTrigger(string name) { SetBool(name, true); }
        public void SetTrigger(int id) { SetBool(id, true); }
        public void ResetTrigger(string name) { SetBool(name, false); }
        public void ResetTrigger(int id) { SetBool(id, false); }
        public void SetFloat(string name, float value) { SetFloat(StringToHash(name), value); }
        public void SetFloat(int id, float value) { Own(); m_Floats[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) { return GetFloat(StringToHash(name)); }
        public float GetFloat(int id) { Own(); float v; return m_Floats.TryGetValue(id, out v) ? v : 0f; }
        public void SetInteger(string name, int value) { SetInteger(StringToHash(name), value); }
        public void SetInteger(int id, int value) { Own(); m_Ints[id] = value; }
        public int GetInteger(string name) { return GetInteger(StringToHash(name)); }
        public int GetInteger(int id) { Own(); int v; return m_Ints.TryGetValue(id, out v) ? v : 0; }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime)
        {
            string shortName = stateName, full = stateName;
            int dot = stateName.LastIndexOf('.');
            if (dot >= 0) shortName = stateName.Substring(dot + 1);
            else full = BaseLayer + stateName;
            EnterState(StringToHash(full), StringToHash(shortName), normalizedTime);
        }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { EnterState(stateNameHash, stateNameHash, normalizedTime); }
        public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
        public void CrossFade(int stateNameHash, float transitionDuration) { Play(stateNameHash); }

        void EnterState(int full, int shortName, float normalizedTime)
        {
            Own();
            m_StateFull = full;
            m_StateShort = shortName;
            m_StateStart = Time.time;
            m_StateStartNormalized = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Own();
            AnimatorStateInfo info = new AnimatorStateInfo();
            info.m_FullPath = m_StateFull;
            info.m_ShortName = m_StateShort;
            info.m_Length = stateLength;
            info.m_Speed = speed;
            info.m_NormalizedTime = m_StateFull == 0 ? 0f
                : m_StateStartNormalized + (Time.time - m_StateStart) * speed / (stateLength > 0f ? stateLength : 1f);
            return info;
        }
        public AnimatorStateInfo GetNextAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
        public bool IsInTransition(int layerIndex) { return false; }
        public void Rebind() { m_OwnerId = 0; Own(); }
        public void Update(float deltaTime) { }
    }
}
