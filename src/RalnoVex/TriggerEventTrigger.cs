/*
 * Raises enter and exit UnityEvents when a collider enters or leaves this object's trigger volume
 * and passes any of three filters: a list of colliders, a list of layer masks and a list of tags.
 * Each filter is tested on its own, so an object that passes several raises the event once per
 * passing check. For example, a listed collider on a layer in two listed masks fires TriggerEnter
 * three times.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace RalnoVex
{
    public class TriggerEventTrigger : MonoBehaviour
    {
        [SerializeField]
        private List<Collider> colliders;
        [SerializeField]
        private List<LayerMask> layers;
        [SerializeField]
        private List<string> tags;
        [SerializeField]
        private UnityEvent triggerEnter;
        [SerializeField]
        private UnityEvent triggerExit;

        public List<Collider> Colliders { get { return colliders; } set { colliders = value; } }
        public List<LayerMask> Layers { get { return layers; } set { layers = value; } }
        public List<string> Tags { get { return tags; } set { tags = value; } }
        public UnityEvent TriggerEnter { get { return triggerEnter; } set {  triggerEnter = value; } }
        public UnityEvent TriggerExit { get { return triggerExit; } set { triggerExit = value; } }

        private void OnDrawGizmosSelected()
        {
            GizmoHelper.DrawUnityEventGizmo(TriggerEnter, transform, Color.green);
            GizmoHelper.DrawUnityEventGizmo(TriggerExit, transform, Color.red);
        }

        private void OnTriggerEnter(Collider other)
        {
            if (Colliders.Contains(other))
            {
                TriggerEnter.Invoke();
            }

            // Shifting 1 by the layer index gives that layer's bit, e.g. layer 8 gives 256, and a
            // mask with bit 256 set matches; every mask in the list that contains the layer fires
            // the event again.
            foreach (LayerMask mask in Layers)
            {
                if ((mask.value & (1 << other.gameObject.layer)) == (1 << other.gameObject.layer))
                {
                    TriggerEnter.Invoke();
                }
            }

            foreach (string tag in Tags)
            {
                if (other.gameObject.CompareTag(tag))
                {
                    TriggerEnter.Invoke();
                }
            }
        }
        /// <summary>
        /// Mirrors OnTriggerEnter with the same three filters, so each object that raised enter
        /// events raises the same number of exit events, as long as the lists are unchanged in
        /// between.
        /// </summary>
        private void OnTriggerExit(Collider other)
        {
            if (Colliders.Contains(other))
            {
                TriggerExit.Invoke();
            }

            foreach (LayerMask mask in Layers)
            {
                if ((mask.value & (1 << other.gameObject.layer)) == (1 << other.gameObject.layer))
                {
                    TriggerExit.Invoke();
                }
            }

            foreach (string tag in Tags)
            {
                if (other.gameObject.CompareTag(tag))
                {
                    TriggerExit.Invoke();
                }
            }
        }
    }
}
