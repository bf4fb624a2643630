/*
 * Help popup shown through the modal controller. SetData stores the text statically and asks the
 * controller to activate this object. The ControlBase overrides OnOpen and OnClose fill and show
 * the panel, then hide it and lock input. A click or right click asks the controller to restore
 * the previous modal.
 */
using System.Collections;

using CoreSystem;
using UnityEngine;
using TMPro;

/// <summary>
/// ヘルプ画面
/// SetData で文章を渡して表示し、クリックまたは右クリックで閉じる
/// </summary>
public class HelpControl : ControlBase
{
    [SerializeField]
    [SetComponent("Panel")]
    private GameObject _Panel;

    [SerializeField]
    [SetComponent("Panel/Frame/Text")]
    private TextMeshProUGUI _Text;

    // 表示する文章（';' は改行）
    private static string _helpText = "";

    public static HelpControl Instance
    {
        get
        {
            HelpControl itr = null;
            // Found by scene path on every read; null when the object or its HelpControl is
            // absent.
            GameObject d = GameObject.Find("CoreSystem/Help");
            if (d != null) { itr = d.GetComponent<HelpControl>(); }
            return itr;
        }
    }

    /// <summary>
    /// ヘルプの文章を設定して表示する
    /// </summary>
    public static void SetData(string text)
    {
        // The text is stored before Show so that OnOpen reads the new text.
        _helpText = text;
        Instance.Show();
    }

    private void Awake()
    {
        // Starts hidden, so the first OnOpen takes the showing branch.
        IsShow = false;
        _Panel.SetActive(false);
    }

    public void Show()
    {
        CoreModalControl.Instance.ActiveModal(gameObject);
    }

    public void Hide()
    {
        CoreModalControl.Instance.RestorModal(gameObject);
    }

    public override IEnumerator OnOpen()
    {
        // Already shown: this only unlocks input and keeps the current text.
        if (IsShow)
        {
            OnUnlockInput();
            yield break;
        }
        IsShow = true;
        // Trailing ';' are dropped first so no blank lines end the text; "a;b;" shows a and b on
        // two lines.
        _Text.text = _helpText.TrimEnd(';').Replace(';', '\n');
        _Panel.SetActive(true);
        OnUnlockInputFirst();
    }

    public override IEnumerator OnClose()
    {
        OnlockInput();
        IsShow = false;
        _Panel.SetActive(false);
        yield break;
    }

    public override void OnKeyUpdate()
    {
    }

    // 右クリックで閉じる
    public override void OnRightClick()
    {
        Hide();
    }

    // クリックで閉じる
    public override void OnClick()
    {
        Hide();
    }
}
