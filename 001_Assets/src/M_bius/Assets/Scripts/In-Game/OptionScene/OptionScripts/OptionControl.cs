/*
 * Runs the option screen as a modal scene that holds four tab panels: system, adventure, volume
 * and battle. OnShow loads "OptionScene" through CoreModalControl, and the isLoad flag blocks a
 * second load until this object is destroyed. OnOpen opens the last used tab and fades the panel
 * in. Tab buttons call OnOpenShift, which asks each child panel to open or close through
 * OnOpenClose. OnClose saves sound and option data, closes all panels and fades out.
 */
using System.Collections;
using System.Collections.Generic;
using CoreSystem;
using CoreSystem.Expander;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Text = UnityEngine.UI.Text;

public class OptionControl : ControlBase
{
    [SerializeField, SetComponent("BackPanel")]
    private RectTransform _BackPanel;
    /// <summary>
    /// Tab buttons, where the array index is the tab index used by OpenShift: 0 system, 1
    /// adventure, 2 volume, 3 battle.
    /// </summary>
    [SerializeField, SetComponent("BackPanel/Header/menu{0}", 4)]
    private ButtonExpander[] _buttons;
    [SerializeField, SetComponent("BackPanel/Help/HelpText")]
    private ValueControl m_HelpText;
	
    [SerializeField, SetComponent("BackPanel/OptionSystem")]
    private OptionSystemControl _OptionSystem;
    [SerializeField, SetComponent("BackPanel/OptionAdv")]
    private OptionAdvControl _OptionAdv;
    [SerializeField, SetComponent("BackPanel/OptionVolume")]
    private OptionVolumeControl _OptionVolume;
    [SerializeField, SetComponent("BackPanel/OptionBattle")]
    private OptionBattle2Control _OptionBattle;
	[SerializeField, SetComponent("BackPanel/ButtonPanels/TitleButton")]
	private ButtonExpander _TitleButton;

	/// <summary>
	/// Static, so the last selected tab survives while the scene is unloaded and reloaded, and the
	/// screen reopens on it.
	/// </summary>
	public static int IsMode = 0;
	
    /// <summary>
    /// Set by OnShow(bool) and cleared in OnClose. While it is true, the title button is disabled
    /// and OnTitleGoback does nothing.
    /// </summary>
    private static bool _isTitle = false;

    [SerializeField]
    private RawImage _front;

    /// <summary>
    /// オプションシーンではなくコードから呼び出されるときロードフラグ
    /// </summary>
    public static bool isLoad = false;

	[SerializeField]
	private Image _windowBack;

	[SerializeField] private OptionSettingAssetSet _setting;

    /// <summary>
    /// When a setting asset is assigned, buttonEnables is read by button index. It must therefore
    /// hold at least as many entries as there are tab buttons, or indexing throws.
    /// </summary>
    private void Awake()
    {
	    IsShow = false;
	    if (_setting != null)
	    {
			for(int i = 0; i < _buttons.Length; i++)
				_buttons[i].gameObject.SetActive(_setting.buttonEnables[i]);
	    	_windowBack.sprite = _setting.windowBack;
	    }
		
		// The back panel stays hidden until ShowMotion activates it.
		_BackPanel.gameObject.SetActive(false);
    }

    // Start is called before the first frame update
    private void Start()
    {
	    
    }

    // Update is called once per frame
    private void Update()
    {
    }


    /// <summary>
    /// The four panels are reset only after the user answers Yes.
    /// </summary>
    public void OnResetSetting(ButtonEventData e)
    {
		//確認ダイアログ
		DialogControl.QueueDialog("",
            TextResource.Get("system_option", "dialog_reset"), (b) => {
                if (b)
                {
                    _OptionSystem.ResetOptionValue();
                    _OptionAdv.ResetOptionValue();
                    _OptionVolume.ResetOptionValue();
                    _OptionBattle.ResetOptionValue();
                }
            }, DialogControl.Mode.YesNo);
	}

    public void OnTitleGoback(ButtonEventData e)
    {
        if(!_isTitle)
            DialogControl.QueueDialog("",
				TextResource.Get("system_system", "dialog_title"),
				b =>
				{
				    if (b)
					    StartCoroutine(CoreModalControl.Instance.TitleGoback());
				}, DialogControl.Mode.YesNo,true);
    }

    public void OnQuit(ButtonEventData e)
    {
        //確認ダイアログ
        DialogControl.QuitDialog();
    }


	public void OnOpenShift(ButtonEventData e)
	{
		OnOpenShift(e.buttonIndex);
	}

	/// <summary>
	/// Selecting the tab that is already open does nothing, including the sound.
	/// </summary>
	public void OnOpenShift(int e)
    {
        if (IsMode != e)
        {
            CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(soundResources.Close);
			IsMode = e;
            OpenShift(IsMode);
		}
	}

    /// <summary>
    /// The selected tab's button is made non-interactable and the others interactable. Exactly one
    /// panel receives true; for example, e = 2 opens only the volume panel and leaves buttons 0, 1
    /// and 3 clickable.
    /// </summary>
    public void OpenShift(int e)
    {
		for(int i = 0; i < _buttons.Length; i++)
			_buttons[i].interactable = i != e;
		_TitleButton.SetInteractable(!_isTitle);

		_OptionSystem.OnOpenClose(e == 0);
        _OptionAdv.OnOpenClose(1 == e);
        _OptionVolume.OnOpenClose(2 == e);
        _OptionBattle.OnOpenClose(3 == e);
    }


    public void Show()
    {
        CoreModalControl.Instance.ActiveModal(gameObject);
    }

    /// <summary>
    /// The wait uses realtime seconds, so the transition also completes while Time.timeScale is 0.
    /// The 0.4 s wait outlasts the 0.2 s fade.
    /// </summary>
    IEnumerator ShowMotion()
    {
	    _BackPanel.gameObject.SetActive(true);
		_BackPanel.anchoredPosition = Vector2.zero;
        canvasGroup.alpha = 0f;

        canvasGroup.DOFade(1f, 0.2f).SetEase(Ease.Linear);

        yield return new WaitForSecondsRealtime(0.4f);
    }

    public void Hide()
    {
        
	    CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(soundResources.Close);
	    // Closing and unloading are handed to CoreModalControl. OnClose performs the saving and
	    // hiding.
	    CoreModalControl.Instance.RestorModalUnloadScene(gameObject,"OptionScene");
    }

    /// <summary>
    /// After the 0.2 s fade and a 0.3 s realtime wait, the panel is moved 1280 units to the side
    /// and deactivated.
    /// </summary>
    IEnumerator HideMotion()
    {
		RectTransform rTransform = _BackPanel.GetComponent<RectTransform>();
		_BackPanel.anchoredPosition = new Vector2(0f, 0f);

        canvasGroup.DOFade(0f, 0.2f).SetEase(Ease.Linear);

        yield return new WaitForSecondsRealtime(0.3f);
		_BackPanel.anchoredPosition = new Vector2(1280f, 0f);
		_BackPanel.gameObject.SetActive(false);
	}

    IEnumerator SaveSystemDatas()
    {
		GameDatas.Instance.SaveSystemDatas();
	    yield break;
    }



    /// <summary>
    /// A repeated open only unlocks input. A first open clears the help text, opens the remembered
    /// tab and waits for the fade-in before enabling input.
    /// </summary>
    public override IEnumerator OnOpen()
    {
        if (IsShow)
        {
            OnUnlockInput();
            yield break;
        }
        

        IsShow = true;
		m_HelpText.text = "";
	    OpenShift(IsMode);
	    yield return ShowMotion();
        
        OnUnlockInputFirst();
    }

    /// <summary>
    /// Input is locked first, and settings are saved before the panels close and the fade-out
    /// starts.
    /// </summary>
    public override IEnumerator OnClose()
    {
        OnlockInput();
		CoreSystem.SoundManager.SoundManager5.SaveSetting();
	    GameDatas.Instance.SaveOptionDatas();
        _OptionSystem.OnOpenClose(false);
		_OptionAdv.OnOpenClose(false);
        _OptionVolume.OnOpenClose(false);
        _OptionBattle.OnOpenClose(false);

        IsShow = false;
        _isTitle = false;
	    yield return HideMotion();
    }

    public override void OnKeyUpdate()
    {
    }
    

    public static void OnShow()
    {
	    OnShow(false);
    }

    /// <summary>
    /// The isLoad guard ignores calls while the scene is already loaded or loading. OnDestroy
    /// clears it, so the next call loads the scene again.
    /// </summary>
    public static void OnShow(bool b)
    {
        if (isLoad)
            return;
        isLoad = true;
        _isTitle = b;
        CoreModalControl.Instance.LoadScene("OptionScene");
    }


    void OnDestroy()
    {
        isLoad = false;
    }


}
