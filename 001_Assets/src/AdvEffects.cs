/*
 * Defines a custom post-processing effect. AdvEffects holds four 0–1 float parameters that the
 * volume system blends. AdvEffectsRenderer copies those values into a shader property sheet and
 * draws the source image through that shader into the destination.
 */
using System;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

[Serializable]
[PostProcess(typeof(AdvEffectsRenderer), PostProcessEvent.AfterStack, "Custom/AdvEffects", true)]
public sealed class AdvEffects : PostProcessEffectSettings {
    
    public Shader shader;
	
    [Range(0f, 1f), Tooltip("Blend effect intensity.")]
    public FloatParameter blend = new FloatParameter {value = 1f};

    [Range(0f, 1f), Tooltip("Grayscale enable.")]
    public FloatParameter GrayEnabled = new FloatParameter {value = 0};

    [Range(0f, 1f), Tooltip("Grayscale enable.")]
    public FloatParameter SepiaEnabled = new FloatParameter {value = 0};

    [Range(0f, 1f), Tooltip("Grayscale enable.")]
    public FloatParameter NegaEnabled = new FloatParameter {value = 0};
    
}


public sealed class AdvEffectsRenderer : PostProcessEffectRenderer<AdvEffects> {
    
    public override void Init(){
        base.Init();
    }
	
    public override void Render(PostProcessRenderContext context) {

        // The shader is looked up by name on every render, and context.propertySheets hands back
        // the sheet cached for that shader.
        var shader = Shader.Find("Hidden/Custom/AdvPostEffects");
        var sheet = context.propertySheets.Get(shader);
         sheet.properties.SetFloat("_Blend", settings.blend);
         sheet.properties.SetFloat("_GrayEnabled", settings.GrayEnabled);
         sheet.properties.SetFloat("_SepiaEnabled", settings.SepiaEnabled);
         sheet.properties.SetFloat("_NegaEnabled", settings.NegaEnabled);
        // Pass 0 of the shader draws one fullscreen triangle that reads context.source and writes
        // context.destination, using the four floats set above.
        RuntimeUtilities.BlitFullscreenTriangle(context.command, context.source, context.destination, sheet, 0);
    }
    
    public override void Release(){
        base.Release();
    }
}
