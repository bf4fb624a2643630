/*
 * Animates one log line for InformationLogControl. Show stores the text and starts ShowExec, which
 * sets the text and waits a frame before reading its width. It then sizes the line to that width
 * plus 20, slides it in on row c at y = c × -24, and sets isTimeOut after TimeOut seconds; the
 * control polls that flag. Hide fades the line out, and SideDown moves it up one 24-unit row after
 * the line above is removed.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using CoreSystem;

public class InformationLogHandler : ComponentsBase
{
	
	//------------------------------------------------------------------------------------
	#region ワークデータ

	// ログテキスト
	[SerializeField]
    private Text m_Text;

    public InformationLogControl.DialogQueueData Data;

	#endregion

	//------------------------------------------------------------------------------------
	#region エディター設定データ

	// ログ情報のタイムアウト時間
	public float TimeOut = 5.0f;
	// タイムアウト済みか
	public bool isTimeOut;
	// 右側から表示するか
	public bool isRight;

	#endregion

	#region コンポーネント設定

	public override void ResetControlComponents(){
		SetControlComponents();
	}
	
	public override void SetControlComponents()
	{
		// Finds the child named "Text" when the reference is not already set.
		m_Text = this.SetCheckComponents(m_Text, "Text");
	}

    #endregion

	//------------------------------------------------------------------------------------
	#region イベント定義

	private void Start()
	{
	}

	private void Update()
	{
	}

	public void Show(InformationLogControl.DialogQueueData dl, int c){

		isTimeOut = false;

		Data = dl;

		StartCoroutine(ShowExec(c));

	}

	public void Hide(){

		// Cleared so the control does not treat a line that is fading out as timed out again.
		isTimeOut = false;

		GetComponent<CanvasGroup>().DOFade(0.0f,0.3f).SetEase(Ease.InQuad);

	}

	public void SideDown(){
		Vector2 v = GetComponent<RectTransform>().anchoredPosition;
		v.y += 24;
		GetComponent<RectTransform>().anchoredPosition = v;
	}

	private IEnumerator ShowExec(int c)
	{

		// The static counter makes the control hold off removals while any line is still sliding
		// in.
		InformationLogControl.moveLogs ++;

		m_Text.text = Data.text;
		// Waits one frame after setting the text before its width is read.
		yield return new WaitForEndOfFrame();

		// テキストの横幅
		float tw = m_Text.GetComponent<RectTransform>().sizeDelta.x + 20f;
		float setY = (c * -24);
		float sideOrg = 0;
		// Left-side example: with tw 200 the line moves from x 0 to x -200.
		float sideMov = -tw;

		if (isRight){
			// Right-side example: with tw 200 the line starts at -1480 and moves to -1280.
			sideOrg = (1280+tw)*-1;
			sideMov = (1280)*-1;
		}
		
		// サイズを横幅にリサイズ
		GetComponent<RectTransform>().sizeDelta = new Vector2(tw,24);
		GetComponent<RectTransform>().anchoredPosition = new Vector2(sideOrg,setY);
		GetComponent<RectTransform>().DOAnchorPos(new Vector2(sideMov,setY),0.3f).SetEase(Ease.OutQuad);

		// Waits 0.4 s of real time, slightly longer than the 0.3 s tween, before releasing the
		// counter.
		yield return new WaitForSecondsRealtime(0.4f);
		InformationLogControl.moveLogs --;

		yield return new WaitForSecondsSkip(TimeOut);

		isTimeOut = true;

	}

	#endregion

}
