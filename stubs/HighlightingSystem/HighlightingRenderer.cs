// Stand-in for HighlightingSystem's HighlightingRenderer: the camera effect that draws the
// highlights of every Highlighter. There is no renderer here; it keeps only its on/off state
// (Behaviour.enabled), which FactoryManager switches.
using UnityEngine;

namespace HighlightingSystem
{
    public class HighlightingRenderer : MonoBehaviour
    {
    }
}
