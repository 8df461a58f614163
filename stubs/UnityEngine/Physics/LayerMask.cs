// Stand-in for the Unity engine (UnityEngine.LayerMask): a bit mask of layers; layer names come from the project's Layers.txt beside the program.
using System;
using System.IO;

namespace UnityEngine
{
    public struct LayerMask
    {
        private static string[] layerNames;

        public int value { get; set; }

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }

        public static implicit operator LayerMask(int value)
        {
            return new LayerMask { value = value };
        }

        public static int NameToLayer(string layerName)
        {
            layerNames ??= File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Layers.txt"));
            return Array.IndexOf(layerNames, layerName);
        }
    }
}
