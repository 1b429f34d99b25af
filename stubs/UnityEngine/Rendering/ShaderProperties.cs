// Helper for the Material and MaterialPropertyBlock stand-ins: shader property values kept by property id; not a Unity type.
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class ShaderProperties
    {
        readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        internal void Set(int id, object value) { m_Values[id] = value; }

        internal void CopyFrom(ShaderProperties other)
        {
            m_Values.Clear();
            if (other != null) foreach (var kv in other.m_Values) m_Values[kv.Key] = kv.Value;
        }
    }
}
