/*
 * Volume options panel whose sliders report through OnSetParam into the shared SoundManager5.Save
 * data. Master, BGM and system volume go to the mixer at once; the other values are only stored
 * there. Opening sets the Fx, Voice and per-voice mixer parameters to 0 and refreshes the sliders.
 * Closing stops any test sound and calls the sound manager's SetOptionValue. Start also calls
 * SetOptionValue.
 */
using UnityEngine;
using UnityEngine.Audio;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.SoundManager;

public class OptionVolumeControl : CoreMonoBehaviour, IOptionHandler
{
    [SerializeField][SetComponent("MasterVolume")] 
    SliderSelector _MasterSlider;
    [SerializeField][SetComponent("BgmVolume")] 
    SliderSelector _BgmSlider;
    [SerializeField][SetComponent("SystemVolume")] 
    SliderSelector _SystemSlider;
    [SerializeField][SetComponent("VoiceVolume")]
    SliderSelector _VoiceSlider;
    [SerializeField][SetComponent("VoiceBackVolume")]
    SliderSelector _VoiceBackVolume;
    [SerializeField][SetComponent("FxVolume")] 
    SliderSelector _FxSlider;
    /// <summary>
    /// Sub-voice sliders. Their array length drives the loops in SetOptionViewValue and
    /// inOptionValueSet, and index i pairs with subVoiceVolume[i] and mixer parameter
    /// "v{i:00}Volume".
    /// </summary>
    [SerializeField][SetComponent("Voice{0}",20)]
    SliderSelector[] _SubVoiceSlider;

    /// <summary>
    /// Not cached: each access reads SoundManager5.Save again.
    /// </summary>
    public AudioDataSet audioData { get{ return SoundManager5.Save; } }

    void Start()
    {
        gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        SetOptionValueSet();
    }

    void Update()
    {
        
    }

    public void ResetOptionValue()
    {
        // Reset refreshes the sliders but does not call SetMixerVolume; SetOptionValueSet runs
        // again when the panel closes.
        audioData.ResetValue();
        SetOptionViewValue();
    }

    public void OnSetParam(string s, float value)
    {
        switch (s)
        {
            // Only master, BGM and system volume call SetMixerVolume here. Fx, voice, voice-back
            // and sub-voice values are only written to audioData.
            case "MasterVolume":
                audioData.MasterVolume = value;
                soundManager.SetMixerVolume("MasterVolume", audioData.MasterVolume);
                break;
            case "BgmVolume":
                audioData.BgmVolume = value;
                soundManager.SetMixerVolume("BgmVolume", audioData.BgmVolume);
                break;
            case "SystemVolume":
                audioData.SystemVolume = value;
                soundManager.SetMixerVolume("SystemVolume", audioData.SystemVolume);
                break;
            case "FxVolume":
                audioData.FxVolume = value;
                break;
            case "VoiceVolume":
                audioData.VoiceVolume = value;
                break;
            case "VoiceBackVolume":
                audioData.VoiceBackVolume = value;
                break;

            // Voice0 to Voice21 write subVoiceVolume by index; a name outside these cases is
            // ignored.
            case "Voice0":
                audioData.subVoiceVolume[0] = value;
                break;
            case "Voice1":
                audioData.subVoiceVolume[1] = value;
                break;
            case "Voice2":
                audioData.subVoiceVolume[2] = value;
                break;
            case "Voice3":
                audioData.subVoiceVolume[3] = value;
                break;
            case "Voice4":
                audioData.subVoiceVolume[4] = value;
                break;
            case "Voice5":
                audioData.subVoiceVolume[5] = value;
                break;
            case "Voice6":
                audioData.subVoiceVolume[6] = value;
                break;
            case "Voice7":
                audioData.subVoiceVolume[7] = value;
                break;
            case "Voice8":
                audioData.subVoiceVolume[8] = value;
                break;
            case "Voice9":
                audioData.subVoiceVolume[9] = value;
                break;
            case "Voice10":
                audioData.subVoiceVolume[10] = value;
                break;
            case "Voice11":
                audioData.subVoiceVolume[11] = value;
                break;
            case "Voice12":
                audioData.subVoiceVolume[12] = value;
                break;
            case "Voice13":
                audioData.subVoiceVolume[13] = value;
                break;
            case "Voice14":
                audioData.subVoiceVolume[14] = value;
                break;
            case "Voice15":
                audioData.subVoiceVolume[15] = value;
                break;
            case "Voice16":
                audioData.subVoiceVolume[16] = value;
                break;
            case "Voice17":
                audioData.subVoiceVolume[17] = value;
                break;
            case "Voice18":
                audioData.subVoiceVolume[18] = value;
                break;
            case "Voice19":
                audioData.subVoiceVolume[19] = value;
                break;
            case "Voice20":
                audioData.subVoiceVolume[20] = value;
                break;
            case "Voice21":
                audioData.subVoiceVolume[21] = value;
                break;
        }

    }

    public void SetOptionViewValue()
    {
        _MasterSlider.SetSelect(audioData.MasterVolume);
        _BgmSlider.SetSelect(audioData.BgmVolume);
        _SystemSlider.SetSelect(audioData.SystemVolume);
        _FxSlider.SetSelect(audioData.FxVolume);
        _VoiceSlider.SetSelect(audioData.VoiceVolume);
        _VoiceBackVolume.SetSelect(audioData.VoiceBackVolume);
        for (int i=0; i < _SubVoiceSlider.Length; i++)
        {
            _SubVoiceSlider[i].SetSelect(audioData.subVoiceVolume[i]);
        }
    }

    /// <summary>
    /// Sets the Fx, Voice and each per-voice mixer parameter to 0 while the panel is open, then
    /// refreshes the sliders. Per-voice names are zero-padded, so i = 3 gives "v03Volume".
    /// </summary>
    public void inOptionValueSet()
    {
        soundManager.SetMixerVolume("FxVolume", 0f);
        soundManager.SetMixerVolume("VoiceVolume", 0f);
        
        for (int i = 0; i < _SubVoiceSlider.Length; i++)
        {
            string mixstr = string.Format("v{0:00}Volume",i);
            soundManager.SetMixerVolume(mixstr, 0f);
        }
        SetOptionViewValue();
    }

    public void SetOptionValueSet()
    {
        soundManager.SetOptionValue();
    }

    public void OnOpenClose(bool b)
    {
        if (b)
        {
            // inOptionValueSet already calls SetOptionViewValue, so the sliders are refreshed
            // twice on open.
            inOptionValueSet();
            SetOptionViewValue();
            gameObject.SetActive(true);
        }
        else
        {
            // After hiding, the test sound is stopped and SetOptionValueSet passes the settings
            // back to the sound manager.
            gameObject.SetActive(false);
            soundManager.StopTest();
            SetOptionValueSet();
        }
    }
}
