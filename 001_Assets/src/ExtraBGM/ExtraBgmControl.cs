/*
 * Runs a music-room panel that lists unlocked BGM tracks, shows the selected track's name and
 * thumbnail, and plays, pauses and stops it through SoundManager5. OnShow rebuilds the track
 * buttons from the type-3 entries of ExtraSceneDatas, stops any music and selects the first track.
 * Button handlers then select a track and toggle playback. played holds the playback state (0
 * stopped, 1 playing, 2 paused), tracks the selected index and playTracks the one playing, and
 * Update moves the slider with playback and stops at the end.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;

using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.SoundManager;
public class ExtraBgmControl : CoreMonoBehaviour
{
    [SerializeField]
    [SetComponent("panel")]
    GameObject _panel;

    [SerializeField]
    [SetComponent("Panel/BgmMode/TrackText")]
    TextMeshProUGUI _TrackText;

    [SerializeField]
    [SetComponent("Panel/BgmMode/PlayTrackText")]
    TextMeshProUGUI _PlayTrackText;

    [SerializeField]
    [SetComponent("Panel/BgmMode/TrackSlider")]
    Slider _TrackSlider;

    [SerializeField]
    [SetComponent("Panel/BgmMode/Track")]
    GameObject _Track;

    [SerializeField]
    [SetComponent("Panel/BgmMode/Images/Image")]
    Image _Images;

    /// <summary>
    /// Sixty-eight buttons, Button_0 to Button_67; buttons past the data count are hidden, so at
    /// most 68 entries can be listed.
    /// </summary>
    [SerializeField]
    [SetComponent("Panel/BgmMode/Track/Button_{0}", 68)]
    GameObject[] _Tracks;

    [SerializeField]
    [SetComponent("Panel/BgmMode/Pages/PlayButton")]
    ButtonExpander _PlayButton;

    [SerializeField]
    [SetComponent("Panel/BgmMode/Pages/StopButton")]
    ButtonExpander _StopButton;

    /// <summary>
    /// Type-3 extra entries in CSV order; an index into this list equals the matching button's
    /// buttonIndex.
    /// </summary>
    List<DataSet.ExtraDataSet> _datas;

    /// <summary>
    /// -1 means no selectable track, and BgmPlay then does nothing.
    /// </summary>
    public int tracks = -1;

    public int playTracks = -1;
    public int sceneMode = 0;

    public int played = 0;

    //デフォルト値初期化
    void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (IsShow)
        {
            if (played == 1)
            {
                // Reaching exactly 1 stops the track and resets the slider, so a track does not
                // repeat here.
                _TrackSlider.value = SoundManager5.Instance.bgm.PlayPar();
                if (_TrackSlider.value == 1f)
                {
                    BgmStop();
                }
            }
        }
    }

    //リセット
    public void OnSetUp()
    {
        // A new ExtraSceneDatas loads the CSV again on every set-up rather than using the shared
        // instance.
        ExtraSceneDatas es = new ExtraSceneDatas();
        _datas = es.GetData(3);
        for (int i = 0; i < _Tracks.Length; i++)
        {
            GameObject g = _Tracks[i];
            g.name = "track" + i.ToString();
            ButtonExpander b = g.GetComponent<ButtonExpander>();
            b.buttonIndex = i;
            if (i < _datas.Count)
            {
                b.MLabelTarget.text = (i + 1).ToString();
                // A track is playable once its ident is in the saved BGM log, or every track is
                // when debug switch 0 is on; locked buttons stay visible but take no events.
                bool t = (SystemDataSet.Save.advDataControl.CheckBgmLog(_datas[i].ident) || GameDatas.debugSwitch[0]);
                b.enabledEvent = t;
                b.SetLabel(t);
            }
            g.SetActive(i < _datas.Count);
        }
        played = 0;
        _PlayButton.SetActiveCheck((played == 1));
        _StopButton.SetActiveCheck(!(played == 1));

        // All buttons start unhighlighted; BgmPlay later highlights only the playing one.
        for (int i = 0; i < _Tracks.Length; i++)
        {
            _Tracks[i].GetComponent<ButtonExpander>().SetActiveCheck(false);
        }
    }

    //再描画
    public void OnShow()
    {
        IsShow = true;
        OnSetUp();
        // Music is stopped before track 0 is selected; if that track is locked, tracks stays -1.
        BgmStop();
        SelectTrack(0);
        _panel.SetActive(true);
    }
    //隠す
    public void OnHide()
    {
        IsShow = false;
        BgmStop();
        _panel.SetActive(false);
    }
    public void SelectTrack(ButtonEventData e)
    {
        SelectTrack(e.buttonIndex);
    }
    public void SelectTrack(int n)
    {
        // Out-of-range or locked indexes clear the name and image and set tracks to -1.
        if (n < _datas.Count && (SystemDataSet.Save.advDataControl.CheckBgmLog(_datas[n].ident) || GameDatas.debugSwitch[0]))
        {
            tracks = n;
            _TrackText.text = _datas[tracks].name;
            string fn = string.Format("extraimage/{0}", _datas[tracks].thum);
            _Images.sprite = AssetLoad.Load<Sprite>(fn);
            _Images.enabled = true;
        }
        else
        {
            _TrackText.text = "";
            _Images.enabled = false;
            tracks = -1;
        }
    }
    public void BgmPlay()
    {
        if (tracks == -1) { return; }
        // Resumes only when paused on the same track; any other case starts the file bgm/ plus the
        // entry's file column, passing the slider value.
        if (played == 2 && playTracks == tracks)
        {
            SoundManager5.Instance.PlayPauseBgm(_TrackSlider.value);
            played = 1;
        }
        else
        {
            SoundManager5.Instance.PlayBgm("bgm/" + _datas[tracks].file, _TrackSlider.value);
            played = 1;
        }
        _PlayTrackText.text = _datas[tracks].name;
        playTracks = tracks;
        _PlayButton.SetActiveCheck((played == 1));
        _StopButton.SetActiveCheck(!(played == 1));
        // Only the button of the playing track is highlighted.
        for (int i = 0; i < _Tracks.Length; i++)
        {
            _Tracks[i].GetComponent<ButtonExpander>().SetActiveCheck(playTracks == i);
        }
    }
    public void BgmStop()
    {
        SoundManager5.Instance.StopBgm();
        _TrackSlider.value = 0;
        played = 0;
        playTracks = -1;
        _PlayTrackText.text = "";
        _PlayButton.SetActiveCheck((played == 1));
        _StopButton.SetActiveCheck(!(played == 1));
    }
    public void BgmPause()
    {
        SoundManager5.Instance.bgm.Pause();
        played = 2;
    }

    public void BgmPlayStop(ButtonEventData e)
    {
        // Selecting first makes the pressed button the target: when stopped it starts, on a
        // different track it switches, and on the same track it stops; a locked button sets tracks
        // to -1, so BgmPlay returns at once.
        SelectTrack(e.buttonIndex);
        if (played == 0)
        {
            BgmPlay();
        }else
        if (playTracks != tracks)
        {
            BgmStop();
            BgmPlay();
        }else{
            BgmStop();
        }
    }
    public void OnSlider(float f)
    {

    }
    /// <summary>
    /// Steps wrap around the whole list, locked entries included: with 5 entries, next from 4 gives
    /// 0 and previous from 0 gives 4; landing on a locked entry leaves tracks at -1.
    /// </summary>
    public void BgmTrack(bool nx)
    {
        if (nx)
        {
            tracks++;
        }
        else
        {
            tracks--;
        }
        if (tracks < 0)
        {
            tracks = _datas.Count-1;
        }
        if (tracks >= _datas.Count)
        {
            tracks = 0;
        }
        SelectTrack(tracks);
    }
    IEnumerator StartProcess()
    {
        // The extra asset bundle is mounted before this object is activated as a modal.
        yield return AssetLoad.AssetBundleMount("extra");
        CoreModalControl.Instance.ActiveModal(gameObject);
    }

}
