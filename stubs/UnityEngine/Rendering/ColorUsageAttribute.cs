// Stand-in for the Unity engine (UnityEngine.ColorUsageAttribute): an inspector-only marker on colour fields.
using System;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class ColorUsageAttribute : Attribute
    {
        public ColorUsageAttribute(bool showAlpha, bool hdr)
        {
        }
    }
}
