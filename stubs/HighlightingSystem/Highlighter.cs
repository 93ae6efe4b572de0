// Stand-in for HighlightingSystem's Highlighter: the per-object outline that Build switches.
// There is no renderer here; it keeps whether the constant highlight is on and its colour.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        private bool constantly;
        private Color constantColor;

        /// <summary>
        /// Turns the constant highlight on in color; the fade of time seconds has nothing to draw.
        /// </summary>
        public void ConstantOn(Color color, float time)
        {
            constantColor = color;
            constantly = true;
        }

        /// <summary>
        /// Turns the constant highlight off; the fade of time seconds has nothing to draw.
        /// </summary>
        public void ConstantOff(float time)
        {
            constantly = false;
        }
    }
}
