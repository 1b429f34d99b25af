// Stand-in for UnityEngine.UI.GraphicRaycaster (a Behaviour the game turns on and off; nothing is raycast).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class GraphicRaycaster : BaseRaycaster { }
}
