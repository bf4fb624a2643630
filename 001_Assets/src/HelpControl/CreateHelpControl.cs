/*
 * Test screen that activates itself as a modal on Start and whose two buttons make the same
 * HelpControl.SetData call.
 */
using System.Collections;
using System.Collections.Generic;

using CoreSystem;
using CoreSystem.Expander;
using UnityEngine;
public class CreateHelpControl : ControlBase, IModalStartDelay
{
    private void Awake()
    {
    }

    // Start is called before the first frame update
    void Start()
    {
        CoreModalControl.Instance.ActiveModal(gameObject);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public override void OnKeyUpdate()
    {
    }

    public override IEnumerator OnOpen()
    {
        // When already shown only input is unlocked; otherwise the screen is marked shown and uses
        // the first-time unlock, which also happens on reopening after OnClose.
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
        HelpControl.SetData("");
    }
    public void Test2(ButtonEventData e)
    {
        HelpControl.SetData("");
    }

}
