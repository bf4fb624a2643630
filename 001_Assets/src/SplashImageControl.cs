/*
 * Shows a stack of full-screen images as a modal splash. On open it optionally starts BGM, makes
 * every image opaque and fades the images out one by one, then calls OnPointerClick. While IsShow
 * is true, that callback or a click hands the object to CoreModalControl.RestorModal. OnClose
 * kills the sequence, stops the BGM if one was set, unlocks input, fades the first image back in
 * and moves to the node named "next".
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
public class SplashImageControl : ControlBase
{
    /// <summary>
    /// The images fade in index order. The array must hold at least one image, because m_Image[0]
    /// is used directly both when opening and when closing.
    /// </summary>
    [SerializeField] private Image[] m_Image;
    [SerializeField] private AudioClip m_bgm;
    /// <summary>
    /// Fade-out time of the first image only. Later images always fade over a fixed 1 s.
    /// </summary>
    [SerializeField] private float m_fadein = 1.0f;
    /// <summary>
    /// Pause inserted before each image after the first starts to fade.
    /// </summary>
    [SerializeField] private float m_timeOut = 5.0f;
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

        if(m_bgm != null)
        {
            CoreSystem.SoundManager.SoundManager5.Instance.PlayBgm(m_bgm);
        }
        // Every image starts opaque with a white tint, which is the start value for the fades
        // below.
        foreach(var c in m_Image)
        {
            c.color = new Color(1,1,1,1);
        }
        // For example, with three images, m_fadein 1 and m_timeOut 5: image 0 fades over 0–1 s,
        // image 1 over 6–7 s and image 2 over 12–13 s, and OnPointerClick runs at 13 s.
        seq = DOTween.Sequence();
        seq.Append(m_Image[0].DOFade(0,m_fadein).SetEase(Ease.Linear));
        for(int i = 1 ; i < m_Image.Length ; i ++)
        {
            seq.AppendInterval(m_timeOut);
            seq.Append(m_Image[i].DOFade(0,1).SetEase(Ease.Linear));
        }
        // Ending the sequence takes the same path as a click.
        seq.AppendCallback(OnPointerClick);
        seq.Play();

        CoreModalControl.Instance.SetLock(true,firstSelected);
        yield break;
    }

    //---------------------------------------------------------------------
    // 閉じる
    //---------------------------------------------------------------------
    public override IEnumerator OnClose()
    {
        IsShow = false;
        // Killing the sequence stops the fades and prevents the end-of-sequence callback.
        seq.Kill();
        yield return HideMotion();
    }

    //---------------------------------------------------------------------
    // Closeモーション再生
    //---------------------------------------------------------------------
    IEnumerator HideMotion()
    {
        IsShow = false;
        if(m_bgm != null)CoreSystem.SoundManager.SoundManager5.Instance.StopBgm(0.5f);
        CoreModalControl.Instance.SetLock(false);
        seq.Kill();
        // Only the first image fades back in to cover the screen. The wait below uses the same 0.5
        // s value before moving on.
        m_Image[0].DOFade(1,0.5f).SetEase(Ease.Linear);
        yield return new WaitForSecondsSkip(0.5f);

        CoreModalControl.Instance.RestorModalGoNode("next");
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
