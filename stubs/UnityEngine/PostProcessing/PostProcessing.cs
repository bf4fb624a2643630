// Stand-in for Unity's Post Processing Stack v2 (UnityEngine.Rendering.PostProcessing), not the real package:
// the settings side only. Effect settings, their overridable parameters, profiles (GetSetting, AddSettings) and
// volumes keep their values as the package does; nothing is rendered: no renderer runs the effects, and
// RuntimeUtilities.BlitFullscreenTriangle does nothing (rendering is not rebuilt here).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Rendering;

namespace UnityEngine.Rendering.PostProcessing
{
    public enum PostProcessEvent { AfterStack = 2 }

    /// <summary>Names the renderer of an effect's settings, where it runs and its menu item.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = false)]
    public sealed class PostProcessAttribute : Attribute
    {
        public PostProcessAttribute(Type renderer, PostProcessEvent eventType, string menuItem, bool allowInSceneView = true) { }
    }

    /// <summary>A value of an effect.</summary>
    [Serializable]
    public class ParameterOverride<T>
    {
        public T value;

        /// <summary>Sets the value.</summary>
        public void Override(T x)
        {
            value = x;
        }

        public static implicit operator T(ParameterOverride<T> prop) { return prop.value; }
    }

    [Serializable] public sealed class FloatParameter : ParameterOverride<float> { }
    [Serializable] public sealed class BoolParameter : ParameterOverride<bool> { }

    /// <summary>The settings of one effect, kept in a profile.</summary>
    [Serializable]
    public class PostProcessEffectSettings : ScriptableObject
    {
        public BoolParameter enabled = new BoolParameter { value = false };
    }

    /// <summary>The package's bloom effect (settings only).</summary>
    [Serializable]
    public sealed class Bloom : PostProcessEffectSettings
    {
        public FloatParameter intensity = new FloatParameter { value = 0f };
    }

    public abstract class PostProcessEffectRenderer
    {
        public virtual void Init() { }
        public virtual void Release() { }
        public abstract void Render(PostProcessRenderContext context);
    }

    /// <summary>Renders one effect from its settings (never called here: nothing is rendered).</summary>
    public abstract class PostProcessEffectRenderer<T> : PostProcessEffectRenderer where T : PostProcessEffectSettings
    {
        public T settings { get; internal set; }
    }

    /// <summary>A material's properties for a shader, as the package hands them to a renderer.</summary>
    public sealed class PropertySheet
    {
        internal PropertySheet() { properties = new MaterialPropertyBlock(); }
        public MaterialPropertyBlock properties { get; }
    }

    public sealed class PropertySheetFactory
    {
        readonly Dictionary<Shader, PropertySheet> m_Sheets = new Dictionary<Shader, PropertySheet>();

        /// <summary>The one sheet kept for this shader.</summary>
        public PropertySheet Get(Shader shader)
        {
            if (shader == null) throw new ArgumentException("Invalid shader (null)");
            if (!m_Sheets.TryGetValue(shader, out var sheet)) m_Sheets[shader] = sheet = new PropertySheet();
            return sheet;
        }
    }

    public sealed class PostProcessRenderContext
    {
        public CommandBuffer command = new CommandBuffer();
        public RenderTargetIdentifier source;
        public RenderTargetIdentifier destination;
        public PropertySheetFactory propertySheets = new PropertySheetFactory();
    }

    public static class RuntimeUtilities
    {
        /// <summary>Draws the source into the destination through the sheet's shader. Does nothing here: no rendering.</summary>
        public static void BlitFullscreenTriangle(this CommandBuffer cmd, RenderTargetIdentifier source, RenderTargetIdentifier destination,
            PropertySheet propertySheet, int pass, bool clear = false, Rect? viewport = null) { }
    }

    /// <summary>A list of effect settings.</summary>
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        /// <summary>The settings of this type in the profile, or null.</summary>
        public T GetSetting<T>() where T : PostProcessEffectSettings
        {
            return settings.OfType<T>().FirstOrDefault();
        }

        public bool HasSettings<T>() where T : PostProcessEffectSettings { return GetSetting<T>() != null; }

        /// <summary>Adds new settings of this type (an error if the profile has them already).</summary>
        public T AddSettings<T>() where T : PostProcessEffectSettings
        {
            if (HasSettings<T>()) throw new InvalidOperationException("Effect already exists in the stack");
            var s = ScriptableObject.CreateInstance<T>();
            s.name = typeof(T).Name;
            s.enabled.value = true;
            settings.Add(s);
            return s;
        }
    }

    /// <summary>
    /// Where a profile applies. sharedProfile is the asset; profile is this volume's own copy, made from the shared
    /// one the first time it is asked for, as the package does.
    /// </summary>
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public PostProcessProfile sharedProfile;
        PostProcessProfile m_InternalProfile;

        public PostProcessProfile profile
        {
            get
            {
                if (m_InternalProfile == null)
                {
                    m_InternalProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
                    if (sharedProfile != null)
                    {
                        m_InternalProfile.name = sharedProfile.name;
                        foreach (var s in sharedProfile.settings) m_InternalProfile.settings.Add(Object.Instantiate(s));
                    }
                }
                return m_InternalProfile;
            }
            set { m_InternalProfile = value; }
        }
    }
}

namespace UnityEngine.Rendering
{
    /// <summary>A list of rendering commands (none are carried out here).</summary>
    public class CommandBuffer : IDisposable
    {
        public void Dispose() { }
    }

    /// <summary>Names a render target (a texture) for a command buffer.</summary>
    public struct RenderTargetIdentifier
    {
    }
}
