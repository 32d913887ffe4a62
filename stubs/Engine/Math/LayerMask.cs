// Engine stand-in: layer bit masks (LayerMask) and the layer name table.
namespace UnityEngine
{
    public struct LayerMask
    {
        int m_Bits;

        // Names of the 32 layers; unnamed layers are empty. Only the engine's built-in layers are named by default;
        // other engine stand-in code may fill in project layers.
        internal static readonly string[] layerNames = new string[32]
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "", "", "", "", "", "", "", "", "", "", "", "", "", "", "", "",
            "", "", "", "", "", "", "", ""
        };

        public int value { get { return m_Bits; } set { m_Bits = value; } }

        public static implicit operator int(LayerMask mask) { return mask.m_Bits; }
        public static implicit operator LayerMask(int intVal) { LayerMask m; m.m_Bits = intVal; return m; }

        // Layer index for a name, or -1 when no layer has that name.
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName)) return -1;
            for (int i = 0; i < layerNames.Length; i++)
                if (layerNames[i] == layerName) return i;
            return -1;
        }
    }
}
