// Stand-in for StickyStickStuck (SSS, sticky joints): while Enable is on, an object whose contact
// reaches this object is held (kept at its offset each physics step, no joint physics) and gets
// OnStick(SSS); CleanUp() or turning Enable off lets go of all, each getting OnUnStick(SSS).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace StickyStickStuck
{
    public class SSS : MonoBehaviour
    {
        #region Public : Property

        [SerializeField] private bool enable = true;
        public bool Enable
        {
            get { return enable; }
            set
            {
                bool wasEnabled = enable;
                enable = value;
                if (wasEnabled && !value)
                    CleanUp();
            }
        }

        [SerializeField] private FilterProperties filterProperties = new FilterProperties();
        public FilterProperties _filterProperties { get { return filterProperties; } set { filterProperties = value; } }

        private readonly List<ConnectedObjectData> connectedObjectDataLists = new List<ConnectedObjectData>();
        public List<ConnectedObjectData> ConnectedObjectDataLists { get { return connectedObjectDataLists; } }

        #endregion

        #region Public : Function

        /// <summary>
        /// Lets go of every held object.
        /// </summary>
        public void CleanUp()
        {
            List<ConnectedObjectData> released = new List<ConnectedObjectData>(connectedObjectDataLists);
            connectedObjectDataLists.Clear();
            foreach (ConnectedObjectData data in released)
            {
                if (data._gameObject != null)
                    data._gameObject.SendMessage("OnUnStick", this, SendMessageOptions.DontRequireReceiver);
            }
        }

        #endregion

        #region Private

        private void OnCollisionEnter(Collision collision)
        {
            Stick(collision.gameObject);
        }

        private void Stick(GameObject other)
        {
            if (!Enable || other == null || other == gameObject)
                return;
            if (connectedObjectDataLists.Exists(d => d._gameObject == other))
                return;
            if (_filterProperties._gameObjectFilter != null && _filterProperties._gameObjectFilter.Exists(f => f._gameObject == other && f._effectType == FilterProperties.EffectType.DontEffect))
                return;

            ConnectedObjectData data = new ConnectedObjectData();
            data._gameObject = other;
            data.localPosition = transform.InverseTransformPoint(other.transform.position);
            data.localRotation = Quaternion.Inverse(transform.rotation) * other.transform.rotation;
            connectedObjectDataLists.Add(data);
            other.SendMessage("OnStick", this, SendMessageOptions.DontRequireReceiver);
        }

        /// <summary>
        /// Held objects keep their offset to this object.
        /// </summary>
        internal override void EngineFixedUpdate()
        {
            foreach (ConnectedObjectData data in connectedObjectDataLists)
            {
                if (data._gameObject == null)
                    continue;
                data._gameObject.transform.position = transform.TransformPoint(data.localPosition);
                data._gameObject.transform.rotation = transform.rotation * data.localRotation;
            }
        }

        #endregion

        [Serializable]
        public class ConnectedObjectData
        {
            public GameObject _gameObject;
            internal Vector3 localPosition;
            internal Quaternion localRotation;
        }

        [Serializable]
        public class FilterProperties
        {
            public enum EffectType
            {
                Effect,
                DontEffect
            }

            [Serializable]
            public class GameObjectFilter
            {
                public GameObject _gameObject;
                public EffectType _effectType;
            }

            [SerializeField] private List<GameObjectFilter> gameObjectFilter = new List<GameObjectFilter>();
            public List<GameObjectFilter> _gameObjectFilter { get { return gameObjectFilter; } set { gameObjectFilter = value; } }
        }
    }
}
