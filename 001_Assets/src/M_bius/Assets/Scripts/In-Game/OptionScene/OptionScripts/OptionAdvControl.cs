/*
 * Binds the adventure-text option widgets to the saved adventure settings. Widget input arrives
 * through OnSetParam as a key and a float, which is written into the live save data, sometimes
 * with a side effect. SetOptionViewValue copies the saved values back into the widgets.
 * SetOptionValueSet pushes the window alpha to an adventure UI, if one is present. OnOpenClose and
 * ResetOptionValue both refresh the widgets before the panel is used.
 */
using CoreSystem;
using CoreSystem.AdvSystem;
using CoreSystem.Expander;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OptionAdvControl : CoreMonoBehaviour, IOptionHandler
{
    [SerializeField, SetComponent("TextAuto")]
    private SliderSelector _TextAuto;
    [SerializeField, SetComponent("TextSpeed")]
    private SliderSelector _TextSpeed;
    [SerializeField, SetComponent("TextSkip")]
    private SidesSelector _TextSkip;
    [SerializeField, SetComponent("TextColor")]
    private SidesSelector _TextColor;
    [SerializeField, SetComponent("TextSkipSelect")]
    private SidesSelector _TextSkipSelect;
    [SerializeField, SetComponent("TextSkipScene")]
    private SidesSelector _TextSkipScene;
    [SerializeField, SetComponent("WindowAlpha")]
    private SliderSelector _WindowAlpha;
    [SerializeField, SetComponent("SceneJump")]
    private SidesSelector _SceneJump;
    [SerializeField, SetComponent("SceneSkip")]
    private SidesSelector _SceneSkip;
    [SerializeField, SetComponent("SceneHSkip")]
    private SidesSelector _SceneHSkip;
    [SerializeField, SetComponent("SceneHSkipEx")]
    private SidesSelector _SceneHSkipEx;
	[SerializeField, SetComponent("windowImageBak/windowImage")]
	private Image _windowImage;
	[SerializeField, SetComponent("BackVoice")]
    private SidesSelector _backVoice;
    [SerializeField, SetComponent("viceCut")]
    private SidesSelector _viceCut;
    [SerializeField, SetComponent("moveAction")]
    private SidesSelector _moveAction;

    /// <summary>
    /// Both properties read OptionSaveSet.Save on every access, so they always reach the current
    /// save object rather than a cached copy.
    /// </summary>
    AdvOptionDataSet _avgOption => OptionSaveSet.Save.advOption;
    DefaultDataSet _defaultOption => OptionSaveSet.Save.defaultOption;

    // Start is called before the first frame update
    void Start()
    {
        // Moves the panel to the origin of its parent, whatever position it had in the editor
        // layout.
        gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// Resets both the adventure settings and the DefaultDataSet menu settings, even though no
    /// widget here shows the latter. Then it redraws the widgets and applies the new window alpha.
    /// </summary>
    public void ResetOptionValue()
    {
	    _defaultOption.ResetValue();
	    _avgOption.ResetValue();
	    SetOptionViewValue();
		SetOptionValueSet();
    }

    /// <summary>
    /// Each key matches the object name given to that widget's SetComponent attribute, and unknown
    /// keys are ignored. Toggles treat any positive value as true, so 0 gives false and 1 gives
    /// true. The int cases truncate, so 1.9 becomes 1.
    /// </summary>
    public void OnSetParam(string s, float b)
    {
        switch (s)
        {
            case "TextAuto":
            {
                _avgOption.autoModeTime = b;
                // Shows one decimal, so a value of 3 is displayed as "3.0".
                _TextAuto.Slider.MLabelTarget.text =
                    $"{_avgOption.autoModeTime:0.0}";
                break;
            }

            case "TextSpeed":
            {
                _avgOption.textSpeeds = b;
                break;
            }

            case "TextSkip":
            {
                _avgOption.skipModeType = b > 0f;
                break;
            }

            case "TextColor":
            {
                _avgOption.skipModeColor = b > 0f;
                break;
            }

            case "TextSkipSelect":
            {
                _avgOption.skipModeSelect = b > 0f;
                break;
            }

            case "TextSkipScene":
            {
                _avgOption.skipModeScene = b > 0f;
                break;
            }
            case "SceneJump":
            {
                _avgOption.sceneJump = b > 0f;

                // Turning scene jump off also calls SetLockRelease on the user's adventure data;
                // turning it on has no side effect.
                if (!_avgOption.sceneJump)
                    GameDataSaveSet.Instance.advDataControlUser.SetLockRelease();

                break;
            }
            case "SceneSkip":
            {
                _avgOption.sceneSkipS = (int) b;
                break;
            }

            case "SceneHSkip":
            {
                _avgOption.sceneSkipH = (int) b;
                break;
            }
            case "SceneHSkipEx":
            {
                _avgOption.sceneSkipT = b > 0f;
                break;
            }

            case "viceCut":
            {
                _avgOption.VoiceCutEnable = b > 0f;
                break;
            }
            case "BackVoice":
            {
                _avgOption.backVoiceEnable = b > 0f;

                // When back voice is disabled, a voice is stopped only if soundManager.voice.next
                // is set.
                if (!_avgOption.backVoiceEnable)
                    if (soundManager.voice.next) soundManager.StopVoice();

                break;
            }
            case "moveAction":
            {
                _avgOption.MoveActionEnable = b > 0f;
                break;
            }

            case "WindowAlpha":
            {
                _avgOption.windowAlpha = b;
                // The preview image is tinted white with the chosen alpha, so only its
                // transparency changes. SetOptionValueSet then applies the same alpha to a running
                // adventure UI.
                _windowImage.color = new Color(1,1,1,b);
                SetOptionValueSet();
                break;
            }
        }
    }

    /// <summary>
    /// Copies every saved adventure value into its widget. The auto-mode label is written here as
    /// well, so it matches the slider value when the panel opens.
    /// </summary>
    public void SetOptionViewValue()
    {
        _TextAuto.SetSelect(_avgOption.autoModeTime);
        _TextAuto.Slider.MLabelTarget.text = $"{_avgOption.autoModeTime:0.0}";
        _TextSpeed.SetSelect(_avgOption.textSpeeds);
        _TextSkip.SetSelect(_avgOption.skipModeType);
        _TextColor.SetSelect(_avgOption.skipModeColor);

        _TextSkipSelect.SetSelect(_avgOption.skipModeSelect);
        _TextSkipScene.SetSelect(_avgOption.skipModeScene);
        _WindowAlpha.SetSelect(_avgOption.windowAlpha);

        _SceneJump.SetSelect(_avgOption.sceneJump);
        _SceneSkip.SetSelect(_avgOption.sceneSkipS);
        _SceneHSkip.SetSelect(_avgOption.sceneSkipH);
        _SceneHSkipEx.SetSelect(_avgOption.sceneSkipT);

        _backVoice.SetSelect(_avgOption.backVoiceEnable);
        _viceCut.SetSelect(_avgOption.VoiceCutEnable);
        _moveAction.SetSelect(_avgOption.MoveActionEnable);

        SetOptionValueSet();
    }

    /// <summary>
    /// GameObject.Find returns only an active object at this path. When no adventure UI is active,
    /// aui is null and nothing is applied.
    /// </summary>
    public void SetOptionValueSet()
    {
	    var aui = GameObject.Find("AdvMain/UiControl");
	    if (aui != null)
		    aui.GetComponent<AdventureUiControl>().SetWindowAlpha(_avgOption.windowAlpha);
    }


    /// <summary>
    /// Refreshes the widgets before the panel is activated, so values changed elsewhere (for
    /// example by a reset) are shown.
    /// </summary>
    public void OnOpenClose(bool b)
    {
        if (b)
        {
            SetOptionViewValue();
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
