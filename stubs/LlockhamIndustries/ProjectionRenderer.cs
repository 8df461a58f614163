// Stand-in for LlockhamIndustries.Decals (ProjectionRenderer): keeps the decal's properties and offset; projects nothing.
using System;
using UnityEngine;

namespace LlockhamIndustries.Decals
{
    public class ProjectionRenderer : MonoBehaviour
    {
        public ProjectionProperty[] Properties = new ProjectionProperty[0];
        public Vector2 Offset;

        public void UpdateProjection()
        {
        }
    }

    [Serializable]
    public struct ProjectionProperty
    {
        public string name;
        public Color color;
        public float value;
    }
}
