/*
 * Plays a configurable chain of splash images with DOTween, then moves to the next node. Start
 * hides the black panel and resets each entry in ImageDatas, then Show appends each entry's
 * fade-in, hold and fade-out in array order. A click kills the chain and fades the panel to black
 * before ShowEnd runs. When clickWait is false, the chain also calls ShowEnd itself, and IsShow
 * keeps ShowEnd's work to a single run.
 */
using System.Runtime.Serialization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem;
using DG.Tweening;


// ==========================================
// ゲームスタート直後のフェードを作る
// ==========================================
public class SplashFader : ComponentsBase , IPointerClickHandler
{
    [SerializeField][SetComponent("Panel")] private Image m_Panel;

    /// <summary>
    /// Each entry is one image step, and the entries play one after another in array order.
    /// </summary>
    public SplashFaderData[] ImageDatas = new SplashFaderData[1];

    /// <summary>
    /// Extra hold appended after the last image. A value of 0 or less adds nothing.
    /// </summary>
    public float clickTimeout = 0;
    /// <summary>
    /// When true, the chain never ends on its own and only a click leads on. When false, ShowEnd is
    /// appended after the last step.
    /// </summary>
    public bool clickWait = true;
    public AudioClip AudioDatas;

    //---------------------------------------------------------------------
    //　Start
    //---------------------------------------------------------------------
    void Start(){
        // リセットする
        m_Panel.color = new Color(0,0,0,0);
        foreach(SplashFaderData data in ImageDatas){
            data.StartReset();
        }
        Show();
    }

    //---------------------------------------------------------------------
    // Update
    //---------------------------------------------------------------------
    void Update ()
	{
		
    }

    /// <summary>
    /// Fade changes only alpha. ZInFade also scales the image from 0.8 to 1 during the fade-in.
    /// ZInOutFade additionally scales it from 1 to 1.2 during the fade-out.
    /// </summary>
    public enum FadeMode {
        Fade,       // フェードのみ
        ZInFade,    // Z軸変化あり
        ZInOutFade, // Z軸変化(ゆっくり変化しつつ、減衰する)
    }

    [DataContract]
    public class SplashFaderData{
        [DataMember] public Image Images;
        [DataMember] public float FadeTimeIn;
        [DataMember] public float ImageInterval;
        [DataMember] public float FadeTimeOut;
        [DataMember] public FadeMode fadeMode = FadeMode.Fade;

        /// <summary>
        /// Entries built by this constructor start with a 1 s fade-in, a 1 s hold, a 1 s fade-out
        /// and alpha-only mode.
        /// </summary>
        public SplashFaderData(){
            FadeTimeIn = 1;
            ImageInterval = 1;
            FadeTimeOut = 1;
            fadeMode = FadeMode.Fade;
        }

        /// <summary>
        /// Sets the start state that Show's tweens expect: white with zero alpha, and 0.8 scale for
        /// the zoom modes so that DOScale to 1 grows the image. Fade mode leaves the scale
        /// untouched.
        /// </summary>
        public  void StartReset()
        {
            Images.color = new Color(1,1,1,0);
            switch(fadeMode)
            {
                case SplashFader.FadeMode.ZInFade:
                case SplashFader.FadeMode.ZInOutFade:
                Images.transform.localScale = new Vector3(0.8f,0.8f,1);
                break;
            }
        }
    }

    Sequence seq;
    
    // 説明を出す
    public void Show()
    {
        IsShow = true;
        // For example, two Fade entries with all times at 1 s give a 6 s chain: the first image
        // fades in over 0–1, holds over 1–2 and fades out over 2–3, and the second does the same
        // over 3–6.
        seq = DOTween.Sequence();

        foreach(SplashFaderData data in ImageDatas)
        {
            switch(data.fadeMode)
            {
                case FadeMode.Fade:
                    seq.Append(data.Images.DOFade(1,data.FadeTimeIn).SetEase(Ease.Linear));
                    seq.AppendInterval(data.ImageInterval);
                    seq.Append(data.Images.DOFade(0,data.FadeTimeOut).SetEase(Ease.Linear));
                    break;
                case FadeMode.ZInFade:
                    seq.Append(data.Images.DOFade(1,data.FadeTimeIn).SetEase(Ease.Linear));
                    // Join starts the scale-up together with the fade-in, and both last
                    // FadeTimeIn.
                    seq.Join(data.Images.transform.DOScale(1.0f,data.FadeTimeIn).SetEase(Ease.OutQuad));
                    seq.AppendInterval(data.ImageInterval);
                    seq.Append(data.Images.DOFade(0,data.FadeTimeOut).SetEase(Ease.Linear));
                    break;
                case FadeMode.ZInOutFade:
                    seq.Append(data.Images.DOFade(1,data.FadeTimeIn).SetEase(Ease.Linear));
                    seq.Join(data.Images.transform.DOScale(1.0f,data.FadeTimeIn).SetEase(Ease.OutQuad));
                    seq.AppendInterval(data.ImageInterval);
                    seq.Append(data.Images.DOFade(0,data.FadeTimeOut).SetEase(Ease.Linear));
                    // The growth to 1.2 runs alongside the fade-out, so the image enlarges while
                    // it vanishes.
                    seq.Join(data.Images.transform.DOScale(1.2f,data.FadeTimeOut).SetEase(Ease.InQuad));
                    break;
                default:
                    break;
            }

        }
        if(clickTimeout>0)seq.AppendInterval(clickTimeout);
        if(!clickWait)seq.AppendCallback(ShowEnd);
        // When a clip is set, it is handed to soundManager.PlaySystem as the chain begins.
        if(AudioDatas != null)soundManager.PlaySystem("",AudioDatas,0);
    }

    // 説明出力が終了
    protected  void ShowEnd()
    {
        // IsShow lets ShowEnd act only once, even if both the appended callback and the click fade
        // reach it.
        if(!IsShow) return;
        IsShow = false;
        CoreSystem.RootManager.RootManager.GoNode();
    }

    // クリック処理
    public void OnPointerClick(PointerEventData eventData){
        // Stops the image chain wherever it is, so its own ShowEnd callback will not fire. After a
        // 0.3 s delay, the panel fades to black over 0.5 s and then calls ShowEnd.
        seq.Kill();
        m_Panel.DOFade(1,0.5f).SetDelay(0.3f).SetEase(Ease.Linear).OnComplete(ShowEnd);
    }

}
