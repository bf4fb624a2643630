/*
 * Abstract view component that tracks a state and a token, and requires subclasses to implement
 * initialization with optional data and a draw update.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;
using CoreSystem;


// ゲーム用Viewクラス：画面描画用メソッドを定義し、追加キュー実行により、シーケンシャルな処理をゲームに提供する
public abstract class ViewBase : ComponentsBase {
	// 画面の状態

	protected ViewStatus _isState;
	protected string _Token;

	public enum ViewStatus{
		StandBy,Processing,Wait
	}
	public ViewStatus isState{get{return _isState;}}

	public string Token{get{return _Token;}}

	void Awake(){}
	void Start(){}
	void Update(){}
	void LateUpdate(){}
	void FixedUpdate(){}

	/**
	* @brief 初期化メソッド
	* @param obj イニシャライズデーター
	*/
	public abstract void SetInitialize(object obj);
	/// <summary>
	/// Calls the abstract overload with null, so implementations must accept a null argument.
	/// </summary>
	public void SetInitialize(){SetInitialize(null);}

	/**
	* @brief 描画用アップデートメソッド
	*/
	public abstract void DrawUpdate();
}
