/*
 * Plays a test clip after setting the mixer's "Test" and "TestChild" parameters from volume data
 * chosen by this object's name. The four named volumes set only "Test". Any other name is read as
 * "Voice" plus an index and also sets "TestChild" from that sub-voice volume. The volume data is
 * fetched lazily from SoundManager5.Save and cached.
 */
using UnityEngine;
using UnityEngine.Audio;
using CoreSystem.SoundManager;

public class OptionTestPlay : ComponentsBase
{
    [SerializeField]
    private AudioMixer m_AudioMaster;
    [SerializeField]
    private AudioClip m_AudioClip;
    public AudioClip AudioClip { get { return m_AudioClip; } set { m_AudioClip = value; } }
    private AudioDataSet m_audioData;
    public AudioDataSet audioData { get { if (m_audioData == null) m_audioData = SoundManager5.Save; return m_audioData; } }

    void Start()
    {

    }

    void Update()
    {

    }

    public void testSoundPlay()
    {
        SoundManager5.Instance.StopTest();
  
        string audioName = this.gameObject.name;
        bool isvoice = false;
        if (audioName.Contains("SystemVolume"))
        {
            m_AudioMaster.SetFloat("Test", par2db(audioData.SystemVolume));
            m_AudioMaster.SetFloat("TestChild", 0);
        }
        else if (audioName.Contains("FxVolume"))
        {
            m_AudioMaster.SetFloat("Test", par2db(audioData.FxVolume));
            m_AudioMaster.SetFloat("TestChild", 0);
        }
        else if (audioName.Contains("VoiceVolume"))
        {
            m_AudioMaster.SetFloat("Test", par2db(audioData.VoiceVolume));
            m_AudioMaster.SetFloat("TestChild", 0);
        }
        else if (audioName.Contains("VoiceBackVolume"))
        {
            m_AudioMaster.SetFloat("Test", par2db(audioData.VoiceBackVolume));
            m_AudioMaster.SetFloat("TestChild", 0);
        }
        else
        {
            // A name matching none of the checks above must leave only digits once "Voice" is
            // removed, e.g. "Voice3" gives index 3; otherwise int.Parse throws.
            int cnt = int.Parse(audioName.Replace("Voice",""));
            m_AudioMaster.SetFloat("Test", par2db(audioData.VoiceVolume));
            m_AudioMaster.SetFloat("TestChild", par2db(audioData.subVoiceVolume[cnt]));
            isvoice = true;
            Debug.Log(audioName + "/" + audioData.subVoiceVolume[cnt]);
        }

        // Without a clip only the mixer parameters change.
        if (m_AudioClip != null)
        {
            SoundManager5.Instance.PlayTest(m_AudioClip, isvoice);
        }
    }

    /// <summary>
    /// Converts a 0..1 fraction to decibels with a 40·log10 curve, so 1 gives 0 dB and 0.5 gives
    /// about -12 dB. Zero maps to -80 dB instead of negative infinity.
    /// </summary>
    public float par2db(float a)
    {
        if (a == 0f)
        {
            return(-80f); 
        }
        else
        {
            return(40f * Mathf.Log10(a));
        }
    }

    /// <summary>
    /// Raises 10 to y/10, e.g. -10 gives 0.1.
    /// </summary>
    public float db2par(float y)
    {
        return(Mathf.Pow(10f,(y/10f)));
    }
}
