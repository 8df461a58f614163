// Stand-in for TextMeshPro (TMP_Dropdown): keeps the selected index; shows no list.
using UnityEngine;

namespace TMPro
{
    public class TMP_Dropdown : MonoBehaviour
    {
        [SerializeField] private int m_Value;
        public int value { get { return m_Value; } set { m_Value = value; } }
    }
}
