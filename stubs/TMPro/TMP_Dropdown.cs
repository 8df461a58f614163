// Stand-in for TextMeshPro (TMP_Dropdown): keeps the selected index and raises onValueChanged when it changes; shows no list.
using System;
using UnityEngine;
using UnityEngine.Events;

namespace TMPro
{
    public class TMP_Dropdown : MonoBehaviour
    {
        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        public DropdownEvent onValueChanged = new DropdownEvent();

        [SerializeField] private int m_Value;

        public int value
        {
            get { return m_Value; }
            set
            {
                if (m_Value == value)
                    return;
                m_Value = value;
                onValueChanged.Invoke(value);
            }
        }
    }
}
