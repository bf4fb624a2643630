/*
 * A generic splash whose image, sound and hold time live in static fields. SetData can therefore
 * set them before the control opens, and every instance reads the same values. OnOpen mounts the
 * asset bundle named by imageFile and puts its texture on the raw image, starts soundFile as a
 * system sound, plays the open motion, holds for duration and moves to node "next". OnClose
 * unlocks input, stops BGM and plays the close motion.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem;

// ==========================================
// ロゴ用制御管理クラス
// ==========================================
public class SplashSceneControl : ControlBase , IModalStartDelay
{
    [SerializeField][SetComponent("MainImage")]  RawImage m_MainImage;
    /// <summary>
    /// Static values persist across instances and scene loads until SetData or other code changes
    /// them. duration starts at 3 s.
    /// </summary>
    public static float	duration = 3.0f;
    
    public static string	imageFile = "";
    public static string	soundFile = "";

    //---------------------------------------------------------------------
    //　Awake
    //---------------------------------------------------------------------
    void Awake(){

    }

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

    // クリック処理
    public void OnPointerClick(){
		// A click restores the modal only while it is shown.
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

        // A null or empty name skips loading, leaving whatever texture the raw image already has.
        if(!string.IsNullOrEmpty(imageFile))
        {
            // Yields until the mount coroutine finishes, which the load on the next line relies
            // on.
            yield return CoreSystem.AssetLoad.AssetBundleMount(imageFile);
            m_MainImage.texture = CoreSystem.AssetLoad.LoadToUnMount<Texture>(imageFile);
        }

        if(!string.IsNullOrEmpty(soundFile))
        {
            CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(soundFile);
        }

        yield return _FrontView.OpenMotion();

        // The hold starts only after the open motion has finished.
        yield return new WaitForSecondsSkip(duration);

        CoreModalControl.Instance.RestorModalGoNode("next");
    }

    //---------------------------------------------------------------------
    // 閉じる
    //---------------------------------------------------------------------
    public override IEnumerator OnClose()
    {
        IsShow = false;
        OnlockInput();
        CoreSystem.SoundManager.SoundManager5.Instance.StopBgm(0.5f);
        yield return _FrontView.CloseMotion();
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
    public override void OnClick(){ }

    //---------------------------------------------------------------------
    // 表示データ設定
    //---------------------------------------------------------------------
    public void SetData(string nm, string sn,float tm)
    { 
        // Writes the statics, so the values apply to every later open of any SplashSceneControl
        // until they are set again. For example, SetData("logo", "", 2) shows that bundle's
        // texture for 2 s with no sound.
        imageFile = nm;
        soundFile = sn;
        duration = tm;
    }
}
