// Stand-in for the Unity engine (UnityEngine.Renderer and its kinds): holds materials and settings, draws nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum MotionVectorGenerationMode
    {
        Camera,
        Object,
        ForceNoMotion
    }

    public class Renderer : Component
    {
        // Not copied by Instantiate: a cloned renderer makes its own copy again.
        [NonSerialized] private Material ownMaterial;

        public bool enabled { get; set; } = true;

        public Material sharedMaterial { get; set; }

        /// <summary>
        /// This renderer's own copy of its material, made from sharedMaterial on first access.
        /// Setting it makes the next read copy the new material again.
        /// </summary>
        public Material material
        {
            get
            {
                if ((object)sharedMaterial != null && !ReferenceEquals(sharedMaterial, ownMaterial))
                {
                    ownMaterial = Instantiate(sharedMaterial);
                    sharedMaterial = ownMaterial;
                }
                return sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class ParticleSystemRenderer : Renderer
    {
        public MotionVectorGenerationMode motionVectorGenerationMode { get; set; } = MotionVectorGenerationMode.Object;
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
        public float widthMultiplier { get; set; } = 1f;
    }

    public class LineRenderer : Renderer
    {
        private readonly List<Vector3> positions = new List<Vector3> { Vector3.zero, Vector3.zero };

        public Color startColor { get; set; } = Color.white;
        public Color endColor { get; set; } = Color.white;

        public int positionCount
        {
            get { return positions.Count; }
            set
            {
                while (positions.Count < value) positions.Add(Vector3.zero);
                if (positions.Count > value) positions.RemoveRange(value, positions.Count - value);
            }
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }
    }
}
