/*
 * A minimal start screen that moves straight on. Show builds a DOTween sequence whose only step
 * calls ShowEnd, which goes to the next node through RootManager.GoNode. A click that arrives
 * first kills the sequence and fades the panel to black, and ShowEnd runs after that fade.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem;
using DG.Tweening;

// ==========================================
// ゲームスタート用
// ==========================================
public class SplashTemp : CoreMonoBehaviour , IPointerClickHandler
{
    public Image TrialImage;
    [SerializeField][SetComponent("Panel")] private Image m_Image;

    //---------------------------------------------------------------------
    //　Start
    //---------------------------------------------------------------------
    void Start(){
        Show();
    }

    //---------------------------------------------------------------------
    // Update
    //---------------------------------------------------------------------
    void Update ()
	{
		
    }

    Sequence seq;
    
    // 説明を出す
    public void Show()
    {
        IsShow = true;

        seq = DOTween.Sequence();
        seq.AppendCallback(ShowEnd);
        seq.Play();
    }

    // 説明出力が終了
    protected  void ShowEnd(){
        // IsShow lets ShowEnd act only once, whether the sequence or the click fade reaches it.
        if(!IsShow) return;
        IsShow = false;
        CoreSystem.RootManager.RootManager.GoNode();
    }

    // クリック処理
    public void OnPointerClick(PointerEventData eventData){
        seq.Kill();
        // A 0.3 s delay plus a 0.5 s fade means ShowEnd follows about 0.8 s after the click.
        m_Image.DOFade(1,0.5f).SetDelay(0.3f).SetEase(Ease.Linear).OnComplete(ShowEnd);
    }
}
