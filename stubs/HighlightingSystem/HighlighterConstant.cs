// Stand-in for HighlightingSystem (HighlighterConstant, HighlighterFlashing, global namespace as the
// scripts use them): keep their colour; adding a HighlighterConstant gives the object its Highlighter.
using UnityEngine;

[RequireComponent(typeof(HighlightingSystem.Highlighter))]
public class HighlighterConstant : MonoBehaviour
{
    public Color color;
}

public class HighlighterFlashing : MonoBehaviour
{
}
