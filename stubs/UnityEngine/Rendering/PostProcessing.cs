// Stand-in for the post-processing package (UnityEngine.Rendering.PostProcessing): layers, volumes and profiles holding effect settings; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    /// <summary>
    /// A volume holds a profile whose settings list is searched by type with GetSetting, which
    /// gives the first match or null; AddSettings adds new settings already enabled.
    /// </summary>
    public class PostProcessLayer : Behaviour
    {
        public enum Antialiasing
        {
            None,
            FastApproximateAntialiasing,
            SubpixelMorphologicalAntialiasing,
            TemporalAntialiasing
        }

        public Antialiasing antialiasingMode = Antialiasing.None;
    }

    public class PostProcessVolume : Behaviour
    {
        public PostProcessProfile profile;
    }

    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>
        /// The profile's setting of type T, or null.
        /// </summary>
        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            foreach (PostProcessEffectSettings setting in settings)
            {
                if (setting is T found)
                    return found;
            }
            return null;
        }

        /// <summary>
        /// Adds a new, enabled setting of type T (how the host builds a profile).
        /// </summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            T setting = ScriptableObject.CreateInstance<T>();
            setting.enabled.value = true;
            settings.Add(setting);
            return setting;
        }
    }

    public class ParameterOverride<T>
    {
        public T value;

        /// <summary>
        /// Only the value is written here; the package's Override also sets overrideState to true,
        /// and this stub has no such field.
        /// </summary>
        public void Override(T x)
        {
            value = x;
        }
    }

    public class BoolParameter : ParameterOverride<bool>
    {
    }

    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter();
    }

    public class AmbientOcclusion : PostProcessEffectSettings { }

    public class Bloom : PostProcessEffectSettings { }

    public class ColorGrading : PostProcessEffectSettings { }

    public class DepthOfField : PostProcessEffectSettings { }

    public class MotionBlur : PostProcessEffectSettings { }

    public class ScreenSpaceReflections : PostProcessEffectSettings { }
}
