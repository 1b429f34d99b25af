// Helper for the Material and MaterialPropertyBlock stand-ins: shader property values kept by property id; not a Unity type.
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class ShaderProperties
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        internal int Count { get { return m_Values.Count; } }
        internal IEnumerable<int> Ids { get { return m_Values.Keys; } }

        internal void Set(int id, object value) { m_Values[id] = value; }
        internal bool Has(int id) { return m_Values.ContainsKey(id); }
        internal void Clear() { m_Values.Clear(); }

        internal void CopyFrom(ShaderProperties other)
        {
            m_Values.Clear();
            if (other != null) foreach (var kv in other.m_Values) m_Values[kv.Key] = kv.Value;
        }

        internal float GetFloat(int id) { return m_Values.TryGetValue(id, out var v) && v is float f ? f : 0f; }

        // Colors and vectors share a slot type, as in Unity: either can be read as the other.
        internal Vector4 GetVector(int id)
        {
            if (!m_Values.TryGetValue(id, out var v)) return new Vector4(0f, 0f, 0f, 0f);
            if (v is Vector4 v4) return v4;
            if (v is Color c) return new Vector4(c.r, c.g, c.b, c.a);
            if (v is float f) return new Vector4(f, f, f, f);
            return new Vector4(0f, 0f, 0f, 0f);
        }

        internal Color GetColor(int id)
        {
            if (!m_Values.TryGetValue(id, out var v)) return new Color(0f, 0f, 0f, 0f);
            if (v is Color c) return c;
            if (v is Vector4 v4) return new Color(v4.x, v4.y, v4.z, v4.w);
            return new Color(0f, 0f, 0f, 0f);
        }

        internal Matrix4x4 GetMatrix(int id) { return m_Values.TryGetValue(id, out var v) && v is Matrix4x4 m ? m : Matrix4x4.identity; }

        internal Texture GetTexture(int id) { return m_Values.TryGetValue(id, out var v) ? v as Texture : null; }
    }
}
