// Engine stand-in: the post-processing stack's camera component and profile (plain holders) and the helper its material factory calls.
using System;

namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject { }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }

    public static class GraphicsUtils
    {
        public static void Destroy(Object obj)
        {
            if (obj != null) Object.Destroy(obj);
        }
    }
}
