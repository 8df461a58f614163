// Stand-in for HighlightingSystem (Highlighter, HighlightingRenderer): keeps the highlight settings; draws nothing.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool seeThrough;

        public void FlashingOn(Color color1, Color color2, float freq)
        {
        }
    }

    public class HighlightingRenderer : MonoBehaviour
    {
    }
}
