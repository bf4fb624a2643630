/*
 * Runs an opening splash as a modal. On open, a DOTween sequence fades a black cover away while
 * scaling a logo up, then shows a warning, fades the logo out, pauses and finally calls
 * OnPointerClick. While IsShow is true, that callback or a click hands the object to
 * CoreModalControl.RestorModal. OnClose kills the sequence and runs HideMotion, which unlocks
 * input, fades the cover back to black and goes to the title.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem;
using CoreSystem.SoundManager;
using DG.Tweening;

// ==========================================
// ゲームスタート直後の見開きを作る
// ==========================================
public class SplashControl2 : ControlBase
{
    [SerializeField] private Image m_Image;
    [SerializeField] private Image m_Logo;
    [SerializeField] private Image m_Warning;
    Sequence seq;
    
    public override void ResetControlComponents(){ SetControlComponents(); }

    public override void SetControlComponents(){ }

    //---------------------------------------------------------------------
    //　Start
    //---------------------------------------------------------------------
    void Start(){
		CoreModalControl.Instance.ActiveModal(gameObject);
    }

    //---------------------------------------------------------------------
    // Update
    //---------------------------------------------------------------------
    void Update ()
	{
		
    }

    /*
    // クリック処理
    */
    public void OnPointerClick(){
		// IsShow stops a restore request once OnClose has set it false, for example a click
		// arriving during the closing fade.
		if( true == IsShow ){
            CoreModalControl.Instance.RestorModal(gameObject);
		}
    }

    //---------------------------------------------------------------------
    // 実行開始
    //---------------------------------------------------------------------
    public override IEnumerator OnOpen()
    {
        IsShow = true;

        // 各種色設定
        m_Image.color = new Color(0,0,0,1);
        // These are the start states for the tweens: the cover is opaque black, the logo is fully
        // visible at 80% scale, and the warning is transparent.
        m_Logo.color = new Color(1,1,1,1);
        m_Logo.rectTransform.localScale = new Vector3(0.8f,0.8f,1);
        m_Warning.color = new Color(1,1,1,0);

        // The cover fades out over 0–1 s while the joined logo scale runs over 0–2 s.
        // AppendInterval starts after the longer of the two, so its pause covers 2–5 s before the
        // warning step.
        seq = DOTween.Sequence();
        seq.Append(m_Image.DOFade(0,1).SetEase(Ease.Linear));
        seq.Join(m_Logo.rectTransform.DOScale(1,2).SetEase(Ease.OutQuart));
        seq.AppendInterval(3.0f);
        seq.Append(m_Warning.DOFade(1,0.1f).SetDelay(0.5f).SetEase(Ease.Linear));
        seq.Append(m_Logo.DOFade(0,0.5f).SetDelay(0.5f).SetEase(Ease.Linear));
        seq.AppendInterval(4.0f);
        // Reaching the end of the sequence acts like a click, so the splash leaves on its own if
        // nobody clicks.
        seq.AppendCallback(OnPointerClick);
        seq.Play();

        // Input is locked here with firstSelected and is released again in HideMotion.
        CoreModalControl.Instance.SetLock(true,firstSelected);
        yield break;
    }

    //---------------------------------------------------------------------
    // 閉じる
    //---------------------------------------------------------------------
    public override IEnumerator OnClose()
    {
        IsShow = false;
        // Killing the sequence stops the tweens where they stand and prevents the end-of-sequence
        // callback from firing.
        seq.Kill();
        yield return HideMotion();
    }

    //---------------------------------------------------------------------
    // Closeモーション再生
    //---------------------------------------------------------------------
    IEnumerator HideMotion()
    {
        IsShow = false;
        CoreModalControl.Instance.SetLock(false);
        seq.Kill();

        // Fades the cover back to opaque over 0.5 s. The wait below uses the same 0.5 s value, so
        // the title change follows the fade.
        m_Image.DOFade(1,0.5f).SetEase(Ease.Linear);
        yield return new WaitForSecondsSkip(0.5f);
    
        CoreSystem.RootManager.RootManager.GoToTitle();
        yield return null;
    }

    //---------------------------------------------------------------------
    // キー更新
    //---------------------------------------------------------------------
    public override void OnKeyUpdate(){ }

    //---------------------------------------------------------------------
    // 右クリック処理
    //---------------------------------------------------------------------
    public override void OnRightClick(){}

    //---------------------------------------------------------------------
    // ボタンクリックイベント
    //---------------------------------------------------------------------
    public override void OnClick(){}

}
