/*
 * Test screen for information cut-ins: it activates itself as a modal on Start, queues a fixed set
 * of cut-ins when opened while not shown, and its first button passes the pressed button's index
 * to InformationCutinControl.SetDialogId.
 */
using System.Collections;
using System.Collections.Generic;

using CoreSystem;
using CoreSystem.Expander;
using UnityEngine;
public class CreateInformationCutinControl : ControlBase, IModalStartDelay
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
        if (IsShow)
        {
            OnUnlockInput();
        }
        else
        {
            IsShow = true;
            // Six requests are queued each time this branch runs, including reopening after
            // OnClose has cleared IsShow; each passes a leading number (0, 1 or 9), one
            // comma-separated string and a cut style name.
            InformationCutinControl.QueueInfo(0, "null,3,mapdialog@logbg_n06_001,effectaudio/ads01_comedy-sound_07","cutfix");
            InformationCutinControl.QueueInfo(1, "ティアが仲間になりました！,3,unitresource@bfs0030:bs0030,effectaudio/ads01_comedy-sound_07","cut5");
            InformationCutinControl.QueueInfo(1, "ザハークが仲間になりました！,3,unitresource@bfs0040:bs0040,effectaudio/ads01_comedy-sound_07","cut5");
            InformationCutinControl.QueueInfo(0, "ティアが仲間になりました！,3,unitresource@bfs0010:bf0010,effectaudio/ads01_comedy-sound_07","cut5");
            InformationCutinControl.QueueInfo(0, "ザハークが仲間になりました！,3,unitresource@bfs0020:bf0020,effectaudio/ads01_comedy-sound_07","cut2");
            InformationCutinControl.QueueInfo(9, "ザハークが仲間になりました！,3,unitresource@bfs0020:bf0020,effectaudio/ads01_comedy-sound_07","cut2");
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
        Debug.Log("Test = "+e.buttonIndex);
        // The button's own index selects the cut-in passed to SetDialogId.
        InformationCutinControl.Instance.SetDialogId(e.buttonIndex);
    }
    public void Test2(ButtonEventData e)
    {
    }
    public void Test3(ButtonEventData e)
    {
    }
}
