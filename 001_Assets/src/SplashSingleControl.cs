/*
 * A timed single-image splash run as a modal. Start registers it with CoreModalControl. OnOpen
 * runs the front view's open motion with 0.5, holds for _intervalTime and then moves to node
 * "next". OnClose runs the close motion with the same 0.5, and the click and right-click overrides
 * are empty.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem;
using TMPro;

// ==========================================
// ロゴ用制御管理クラス
// ==========================================
public class SplashSingleControl : ControlBase , IModalStartDelay
{
    [SerializeField] RectTransform _MainImage;
    /// <summary>
    /// Hold in seconds between the end of the open motion and the move to "next".
    /// </summary>
    [SerializeField] float _intervalTime;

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

    //---------------------------------------------------------------------
    // 実行開始
    //---------------------------------------------------------------------
    public override IEnumerator OnOpen()
    {
        IsShow = true;

        // The open motion finishes before the hold begins, so the two never overlap.
        yield return _FrontView.OpenMotion(0.5f);

        yield return new WaitForSecondsSkip(_intervalTime);

        CoreModalControl.Instance.RestorModalGoNode("next");
    }

    //---------------------------------------------------------------------
    // 閉じる
    //---------------------------------------------------------------------
    public override IEnumerator OnClose()
    {
        IsShow = false;
        // Close passes the same 0.5 argument as open, so the two transitions are given matching
        // values.
        yield return _FrontView.CloseMotion(0.5f);
    }

    //---------------------------------------------------------------------
    // キー更新
    //---------------------------------------------------------------------
    public override void OnKeyUpdate(){ }

    //---------------------------------------------------------------------
    // 右クリック処理
    //---------------------------------------------------------------------
    public override void OnRightClick(){
    }

    //---------------------------------------------------------------------
    // ボタンクリックイベント
    //---------------------------------------------------------------------
    public override void OnClick(){ }

}
