// Stand-in for the Unity engine (UnityEngine.UI.Selectable): an interactable flag and selection through the EventSystem.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : MonoBehaviour
    {
        [SerializeField] private bool m_Interactable = true;

        public bool interactable { get => m_Interactable; set => m_Interactable = value; }

        public virtual void Select()
        {
            EventSystem.current.SetSelectedGameObject(gameObject);
        }
    }
}
