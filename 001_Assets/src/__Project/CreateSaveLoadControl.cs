/*
 * Modal screen whose button handlers open the save/load screen in Save, Load or HandSave mode. It
 * registers itself with the modal controller on Start and locks or unlocks input as it opens and
 * closes.
 */
using System.Collections;
using UnityEngine;
using CoreSystem;
using CoreSystem.Expander;

public class CreateSaveLoadControl : ControlBase, IModalStartDelay
{
    private void Awake()
    {
        
    }

    private void Start()
    {
        // モーダル登録
        CoreModalControl.Instance.ActiveModal(gameObject);
    }

    private void Update()
    {
        
    }

    //キー入力はここから
    public override void OnKeyUpdate()
    {

    }

    //表示・非表示
    public override IEnumerator OnOpen()
    {
        // The first open sets IsShow and takes the first-time unlock path. Later opens while
        // IsShow is still true only unlock input again.
        if (IsShow)
        {
            OnUnlockInput();
        }
        else
        {
            IsShow = true;
            OnUnlockInputFirst();
        }
        yield break;
    }

    public override IEnumerator OnClose()
    {
        IsShow = false;
        OnlockInput();
        yield break;
    }

    public void Test1(ButtonEventData e)
    {
        SaveLoadMode.OnShow(SaveLoadControl.ModeType.Save);
    }

    public void Test2(ButtonEventData e)
    {
        SaveLoadMode.OnShow(SaveLoadControl.ModeType.Load);
    }

    public void Test3(ButtonEventData e)
    {
        // Same as Test1 but passes true as OnShow's second argument; Test4 does the same for Load.
        SaveLoadMode.OnShow(SaveLoadControl.ModeType.Save, true);
    }
    public void Test4(ButtonEventData e)
    {
        SaveLoadMode.OnShow(SaveLoadControl.ModeType.Load, true);
    }
    public void Test5(ButtonEventData e)
    {
        SaveLoadMode.OnShow(SaveLoadControl.ModeType.HandSave);
    }
}
