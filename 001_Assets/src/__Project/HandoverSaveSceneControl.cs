/*
 * Modal overlay that fades its front image out over one second when first opened and then opens
 * the save screen in HandSave mode. Hide asks the modal controller to remove it.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using CoreSystem;

public class HandoverSaveSceneControl : ControlBase
{
    [SerializeField]
    [SetComponent("front")]
    private Image _front;

    private void Awake()
    {
        _front.gameObject.SetActive(true);
        IsShow = false;
    }

    private void Start()
    {
        // モーダル登録
        CoreModalControl.Instance.ActiveModal(gameObject);
    }

    private void Update()
    {

    }

    /// <summary>
    /// フェード
    /// </summary>
    private IEnumerator ShowMotion()
    {
        IsShow = true;

        _front.DOFade(0.0f, 1.0f).SetEase(Ease.Linear);

        // Holds the coroutine for the 1-second fade length in unscaled time; the tween is started
        // but not awaited itself.
        yield return new WaitForSecondsRealtime(1.0f);
    }

    public void Hide()
    {
        // モーダル削除
        CoreModalControl.Instance.RestorModal(gameObject,false);
    }

    //表示・非表示
    public override IEnumerator OnOpen()
    {
        if (!IsShow)
        {
            // Opening again while IsShow is true does nothing, so the fade and the HandSave screen
            // start only once per show.
            yield return ShowMotion();
            SaveLoadMode.OnShow(SaveLoadControl.ModeType.HandSave);
        }
    }

    public override IEnumerator OnClose()
    {
        IsShow = false;
        yield break;
    }

    //キー入力はここから
    public override void OnKeyUpdate()
    {
        
    }
}
