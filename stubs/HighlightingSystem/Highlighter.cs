// Stand-in for HighlightingSystem (Highlighter, HighlightingRenderer): keeps the highlight settings; draws nothing.
using UnityEngine;

namespace HighlightingSystem
{
    public class Highlighter : MonoBehaviour
    {
        public bool seeThrough;

        private Color flashingColor1;
        private Color flashingColor2;
        private float flashingFrequency;

        public void FlashingOn(Color color1, Color color2, float freq)
        {
            flashingColor1 = color1;
            flashingColor2 = color2;
            flashingFrequency = freq;
        }
    }

    public class HighlightingRenderer : MonoBehaviour
    {
    }
}
