// Stand-in for UnityEngine.UI.ColorBlock (values only: the normal colour a Selectable shows).
using System;

namespace UnityEngine.UI
{
    [Serializable]
    public struct ColorBlock
    {
        [SerializeField] Color m_NormalColor;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }

        public static ColorBlock defaultColorBlock { get { return new ColorBlock { m_NormalColor = new Color(1f, 1f, 1f, 1f) }; } }
    }
}
