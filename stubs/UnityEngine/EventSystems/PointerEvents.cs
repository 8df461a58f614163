// Stand-in for the Unity engine (UnityEngine.EventSystems pointer events): the click handler interface and its event data.
namespace UnityEngine.EventSystems
{
    public interface IPointerClickHandler
    {
        void OnPointerClick(PointerEventData eventData);
    }

    public class PointerEventData
    {
        public PointerEventData(EventSystem eventSystem)
        {
        }
    }
}
