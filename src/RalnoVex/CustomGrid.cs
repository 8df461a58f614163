/*
 * A ScriptableObject asset holding a grid of boolean cells as a list of rows, each row a list of
 * columns. CreateGrid rebuilds that structure from row and column counts, and each cell raises an
 * event when its value actually changes. X and Y are separately serialized sizes that CreateGrid
 * neither reads nor writes.
 */
using System.Collections.Generic;
using UnityEngine;

namespace RalnoVex
{
    /// <summary>
    /// Classe auxiliar pra de desenhar uma grid
    /// </summary>
    [CreateAssetMenu(menuName = "ScriptableObject/CustomGrid", order = 999)]
    public class CustomGrid : ScriptableObject
    {
        [SerializeField, Header("Grid Size")]
        int x;

        public int X { get => x; set => x = value; }

        [SerializeField]
        int y;

        public int Y { get => y; set => y = value; }

        /// <summary>
        /// Indexed as Row[row].Column[column], where the row index runs over the first argument
        /// given to CreateGrid.
        /// </summary>
        [SerializeField, HideInInspector]
        private List<CustomRow> row;

        public List<CustomRow> Row { get => row; set => row = value; }

        [System.Serializable]
        public class CustomRow
        {
            [SerializeField]
            List<CustomColumn> column;

            public List<CustomColumn> Column { get => column; set => column = value; }
        }

        [System.Serializable]
        public class CustomColumn
        {
            public event System.Action<bool> OnValueChange;

            [SerializeField]
            bool gridValue;

            public bool GridValue
            {
                get => gridValue;

                // Compares against the previous value, so setting the same value raises nothing.
                // For example, false to true fires OnValueChange(true), and a second true does
                // not.
                set
                {
                    var oldValue = GridValue;
                    gridValue = value;
                    if (GridValue != oldValue)
                    {
                        if (OnValueChange != null)
                        {
                            OnValueChange(value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Takes the row count first, then the column count. It replaces Row with fresh all-false
        /// cells, so earlier values and subscribers are dropped, and zero or negative counts leave
        /// an empty list.
        /// </summary>
        public void CreateGrid(int newY, int newX)
        {
            Row = new List<CustomRow>();
            for (int i = 0; i < newY; i++)
            {
                Row.Add(new CustomRow());
                Row[i].Column = new List<CustomColumn>();

                for (int j = 0; j < newX; j++)
                {
                    Row[i].Column.Add(new CustomColumn());
                }
            }
        }
    }
}
