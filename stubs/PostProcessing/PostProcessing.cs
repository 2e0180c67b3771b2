// Stand-in for the Post Processing Stack v2: a volume's profile holds effect settings whose parameters the
// scripts override; nothing is rendered.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Rendering.PostProcessing
{
    public class ParameterOverride<T>
    {
        public T value;
        public void Override(T x) => value = x;
    }

    public class BoolParameter : ParameterOverride<bool> { }
    public class FloatParameter : ParameterOverride<float> { }

    public class PostProcessEffectSettings : ScriptableObject { public BoolParameter enabled = new BoolParameter(); }
    public class Vignette : PostProcessEffectSettings { public FloatParameter intensity = new FloatParameter(); }

    public class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool TryGetSettings<T>(out T outSetting) where T : PostProcessEffectSettings
        {
            outSetting = settings.OfType<T>().FirstOrDefault();
            return outSetting != null;
        }
    }

    public class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        PostProcessProfile own;

        // As in Unity, profile gives this volume its own copy of the shared profile at first use.
        public PostProcessProfile profile => own ??= new PostProcessProfile
        {
            settings = sharedProfile.settings.ConvertAll(s => (PostProcessEffectSettings)Activator.CreateInstance(s.GetType()))
        };
    }
}
