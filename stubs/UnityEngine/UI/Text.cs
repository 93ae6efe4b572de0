// Stand-in for UnityEngine.UI.Text and UnityEngine.TextAnchor: a label's string and alignment.
namespace UnityEngine
{
    public enum TextAnchor
    {
        UpperLeft = 0,
        UpperCenter = 1,
        UpperRight = 2,
        MiddleLeft = 3,
        MiddleCenter = 4,
        MiddleRight = 5,
        LowerLeft = 6,
        LowerCenter = 7,
        LowerRight = 8
    }
}

namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        string value = "";

        // null reads back as "".
        public virtual string text
        {
            get { return value; }
            set { this.value = value ?? ""; }
        }

        public TextAnchor alignment { get; set; }
    }
}
