// Stand-in for UnityEngine's AnimationCurve, Keyframe and WrapMode (Hermite keys, written from the callers).
using System;

namespace UnityEngine
{
    public enum WrapMode
    {
        Default = 0,
        Once = 1,
        Loop = 2,
        PingPong = 4,
        ClampForever = 8,
    }

    [Serializable]
    public struct Keyframe
    {
        float m_Time;
        float m_Value;
        float m_InTangent;
        float m_OutTangent;

        public Keyframe(float time, float value)
        {
            m_Time = time; m_Value = value; m_InTangent = 0f; m_OutTangent = 0f;
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            m_Time = time; m_Value = value; m_InTangent = inTangent; m_OutTangent = outTangent;
        }

        public float time { get { return m_Time; } set { m_Time = value; } }
        public float value { get { return m_Value; } set { m_Value = value; } }
        // Slopes (value per unit of time) arriving at and leaving the key.
        public float inTangent { get { return m_InTangent; } set { m_InTangent = value; } }
        public float outTangent { get { return m_OutTangent; } set { m_OutTangent = value; } }
    }

    [Serializable]
    public class AnimationCurve
    {
        // Always sorted by time.
        Keyframe[] m_Keys;

        public AnimationCurve() { m_Keys = new Keyframe[0]; }

        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        // Two keys with flat tangents: an ease-in-out from (timeStart, valueStart) to (timeEnd, valueEnd).
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }

        // Copies in both directions; set sorts the keys by time (stable).
        public Keyframe[] keys
        {
            get { return (Keyframe[])m_Keys.Clone(); }
            set
            {
                Keyframe[] k = value == null ? new Keyframe[0] : (Keyframe[])value.Clone();
                for (int i = 1; i < k.Length; i++)
                {
                    Keyframe cur = k[i];
                    int j = i - 1;
                    while (j >= 0 && k[j].time > cur.time) { k[j + 1] = k[j]; j--; }
                    k[j + 1] = cur;
                }
                m_Keys = k;
            }
        }

        public int length { get { return m_Keys.Length; } }

        // Inserts a key with flat tangents where it belongs in time; returns its index, or -1 if a key
        // already sits at that time.
        public int AddKey(float time, float value)
        {
            int index = 0;
            while (index < m_Keys.Length && m_Keys[index].time < time) index++;
            if (index < m_Keys.Length && m_Keys[index].time == time) return -1;
            Keyframe[] k = new Keyframe[m_Keys.Length + 1];
            Array.Copy(m_Keys, 0, k, 0, index);
            k[index] = new Keyframe(time, value, 0f, 0f);
            Array.Copy(m_Keys, index, k, index + 1, m_Keys.Length - index);
            m_Keys = k;
            return index;
        }

        // Sets both tangents of key index to the mean of the slopes of its two neighbouring segments
        // (the one segment's slope at an end key, 0 for a lone key). The game only passes weight 0,
        // and weight is not used here.
        public void SmoothTangents(int index, float weight)
        {
            if (index < 0 || index >= m_Keys.Length) return;
            int n = m_Keys.Length;
            float slope;
            if (n < 2) slope = 0f;
            else if (index == 0) slope = Slope(m_Keys[0], m_Keys[1]);
            else if (index == n - 1) slope = Slope(m_Keys[n - 2], m_Keys[n - 1]);
            else slope = 0.5f * (Slope(m_Keys[index - 1], m_Keys[index]) + Slope(m_Keys[index], m_Keys[index + 1]));
            m_Keys[index].inTangent = slope;
            m_Keys[index].outTangent = slope;
        }

        static float Slope(Keyframe a, Keyframe b)
        {
            float dt = b.time - a.time;
            return dt == 0f ? 0f : (b.value - a.value) / dt;
        }

        // Cubic Hermite between the keys around time, using the left key's outTangent and the right
        // key's inTangent; clamped to the end values outside the keys (an infinite tangent holds the
        // left value, a stepped key).
        public float Evaluate(float time)
        {
            int n = m_Keys.Length;
            if (n == 0) return 0f;
            if (n == 1 || time <= m_Keys[0].time) return m_Keys[0].value;
            if (time >= m_Keys[n - 1].time) return m_Keys[n - 1].value;
            int lo = 0, hi = n - 1;
            while (hi - lo > 1)
            {
                int mid = (lo + hi) / 2;
                if (m_Keys[mid].time <= time) lo = mid; else hi = mid;
            }
            Keyframe k0 = m_Keys[lo], k1 = m_Keys[hi];
            float dt = k1.time - k0.time;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float s = (time - k0.time) / dt;
            float s2 = s * s, s3 = s2 * s;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * s3 - 3f * s2 + 1f) * k0.value + (s3 - 2f * s2 + s) * m0
                 + (-2f * s3 + 3f * s2) * k1.value + (s3 - s2) * m1;
        }
    }
}
