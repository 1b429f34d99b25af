// Stand-in for UnityEngine.UI.Button (a Selectable; the host calls what onClick would call, so there is no onClick here).
namespace UnityEngine.UI
{
    public class Button : Selectable { }
}
