using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    public static class GizmoHelper
    {
        /// <summary>
        /// Editor drawing: a line from the transform to each object the event's persistent
        /// listeners were set on in the inspector.
        /// </summary>
        public static void DrawUnityEventGizmo(UnityEvent unityEvent, Transform transform, Color color)
        {
            Gizmos.color = color;
            for (int i = 0; i < unityEvent.GetPersistentEventCount(); i++)
            {
                Object target = unityEvent.GetPersistentTarget(i);
                if (target is Component component)
                    Gizmos.DrawLine(transform.position, component.transform.position);
                else if (target is GameObject gameObject)
                    Gizmos.DrawLine(transform.position, gameObject.transform.position);
            }
        }
    }
}
