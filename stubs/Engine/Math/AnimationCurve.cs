// Engine stand-in: keyframed float curves (AnimationCurve, Keyframe) evaluated with cubic Hermite interpolation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Unity's Keyframe also has inWeight, outWeight and weightedMode; this stub keeps only time,
    /// value and the two tangents, so every segment is evaluated unweighted.
    /// </summary>
    public struct Keyframe
    {
        float m_Time;
        float m_Value;
        float m_InTangent;
        float m_OutTangent;

        public Keyframe(float time, float value) { m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f; }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        List<Keyframe> m_Curve = new List<Keyframe>();

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { m_Curve = new List<Keyframe>(keys ?? new Keyframe[0]); }

        // The key list may also be filled directly (e.g. by an asset loader), so it is kept sorted lazily.
        List<Keyframe> Sorted()
        {
            if (m_Curve == null) m_Curve = new List<Keyframe>();
            for (int i = 1; i < m_Curve.Count; i++)
            {
                if (m_Curve[i - 1].time > m_Curve[i].time)
                {
                    m_Curve.Sort((p, q) => p.time.CompareTo(q.time));
                    break;
                }
            }
            return m_Curve;
        }

        // Outside the key range the curve holds the first/last value.
        public float Evaluate(float time)
        {
            // Unity applies the curve's preWrapMode and postWrapMode (e.g. loop or ping-pong)
            // outside the keys; this stub has no wrap modes and always clamps to the end values.
            List<Keyframe> k = Sorted();
            int n = k.Count;
            if (n == 0) return 0f;
            if (n == 1 || time <= k[0].time) return k[0].value;
            if (time >= k[n - 1].time) return k[n - 1].value;
            int i = 1;
            while (k[i].time < time) i++;
            Keyframe k0 = k[i - 1], k1 = k[i];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt;
            float t2 = t * t, t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }

        // Smooth curve from (timeStart, valueStart) to (timeEnd, valueEnd) with flat tangents.
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
    }
}
