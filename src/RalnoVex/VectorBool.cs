/*
 * Three serialized booleans, one per axis, that ToggleTransforms reads to choose which local
 * position components to measure and move.
 */
using UnityEngine;

namespace RalnoVex
{
    // Classe auxiliar (suporta apenas 3 dimensões)
    [System.Serializable]
    public class VectorBool
    {
        [SerializeField]
        bool x;

        public bool X { get => x; set => x = value; }

        [SerializeField]
        bool y;

        public bool Y { get => y; set => y = value; }

        [SerializeField]
        bool z;

        public bool Z { get => z; set => z = value; }
    }
}
