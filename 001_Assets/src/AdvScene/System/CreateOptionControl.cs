/*
 * Launcher screen for the options window. Start registers it with the modal controller. OnOpen
 * unlocks input, using OnUnlockInputFirst on the first opening and OnUnlockInput when IsShow is
 * still set from an earlier opening. OnClose clears IsShow and locks input. The two button
 * handlers open the option screen through OptionControl.OnShow, one with no argument and one
 * passing true.
 */
using System.Collections.Generic;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using CoreSystem;
using CoreSystem.Expander;

// コントロール制御
public class CreateOptionControl : ControlBase, IModalStartDelay
{

	//------------------------------------------------------------------------------------
	#region コンポーネント

	#endregion

	//------------------------------------------------------------------------------------
	#region Unityイベント

	private void Awake()
	{
	}

	// 初期化
	private void Start()
	{
		CoreModalControl.Instance.ActiveModal(gameObject);

	}

	// 更新
	private void Update()
	{
	}

    #endregion

	//------------------------------------------------------------------------------------
	#region イベントデータ

	// 入力操作
	public override void OnKeyUpdate()
	{
		
	}

	#endregion

	//-----------------------------------------------------
	#region オープン・クローズ

	// オープン
	public override IEnumerator OnOpen()
    {

		// IsShow stays true until OnClose runs, so a repeated OnOpen takes the plain unlock path.
		if (IsShow){
			OnUnlockInput();
		} else {
			IsShow = true;
			OnUnlockInputFirst();
		}

		yield break;
    }

    // クローズ
	public override IEnumerator OnClose()
    {

		IsShow = false;
		OnlockInput();

		yield break;
    }

	#endregion
	//------------------------------------------------------------------------------------
	#region オプション画面本体オープン


	public void Test1(ButtonEventData e)
	{
		OptionControl.OnShow();
	}


	public void Test2(ButtonEventData e)
	{
		OptionControl.OnShow(true);
	}

	#endregion

}
