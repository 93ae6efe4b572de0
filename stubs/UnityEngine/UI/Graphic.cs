// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic: the base of the UI's visible parts,
// holding a colour and a material (there is no renderer, nothing is drawn).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class Graphic : UIBehaviour
    {
        public virtual Color color { get; set; } = Color.white;

        // null until one is given (Unity would then fall back to its default UI material).
        public virtual Material material { get; set; }

        // A UI object is built with a RectTransform (see engine-api.md); null if it was not.
        public RectTransform rectTransform
        {
            get { return transform as RectTransform; }
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
    }
}
