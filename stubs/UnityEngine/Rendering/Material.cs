// Stand-in for the Unity engine (UnityEngine.Material, Shader): named colours kept per material; "_Color" backs `color`.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Material : Object
    {
        // Object.Instantiate's field copy gives the copy its own dictionary.
        private Dictionary<string, Color> colors = new Dictionary<string, Color>();

        public Material(Shader shader)
        {
        }

        public Color color
        {
            get { return GetColor("_Color"); }
            set { SetColor("_Color", value); }
        }

        public void SetColor(string name, Color value)
        {
            colors[name] = value;
        }

        /// <summary>
        /// The colour set under that name, or a zero colour when none was set.
        /// </summary>
        public Color GetColor(string name)
        {
            colors.TryGetValue(name, out Color value);
            return value;
        }
    }
}
