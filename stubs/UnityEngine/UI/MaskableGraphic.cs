// Stand-in for UnityEngine.UI.MaskableGraphic (the base of Image and Text; masking is not modelled).
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic { }
}
