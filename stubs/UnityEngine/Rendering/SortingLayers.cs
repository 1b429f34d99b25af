// Helper for the stand-ins of Unity's sorting layers (Renderer, Canvas): layer names mapped to stable ids; not a Unity type.
using System.Collections.Generic;

namespace UnityEngine
{
    internal static class SortingLayers
    {
        // "Default" is 0 as in Unity; the layers the game names come next; any other name gets the next id on first use.
        static readonly List<string> s_Names = new List<string> { "Default", "Elements", "Overlay UI" };

        internal static int NameToID(string name)
        {
            if (string.IsNullOrEmpty(name)) return 0;
            lock (s_Names)
            {
                int i = s_Names.IndexOf(name);
                if (i < 0) { s_Names.Add(name); i = s_Names.Count - 1; }
                return i;
            }
        }

        internal static string IDToName(int id)
        {
            lock (s_Names) return id >= 0 && id < s_Names.Count ? s_Names[id] : "Default";
        }
    }
}
