/*
 * Options panel for display settings and confirmation dialogs. OnSetParam receives a selector name
 * and a float and writes it to Screen, QualitySettings, FullScreenSet or the saved default
 * options, then runs FullScreenSet.Check. SetOptionViewValue pushes the current values back into
 * the selectors, and OnOpenClose calls it before showing the panel. Update re-evaluates every
 * frame which window-size buttons fit the monitor.
 */
using UnityEngine;
using CoreSystem;
using CoreSystem.Expander;

public class OptionSystemControl : CoreMonoBehaviour, IOptionHandler
{
    [SerializeField][SetComponent("FullScreen")] SidesSelector _FullScreen;
    [SerializeField][SetComponent("WindowSize")] SidesSelector _windowSize;
    [SerializeField][SetComponent("Confirmation")] TextToggleSelector _Confirmation;
    [SerializeField][SetComponent("Qsetting")] SidesSelector _Qsetting;
    [SerializeField][SetComponent("Qsetting2")] SidesSelector _Qsetting2;

    /// <summary>
    /// Reads through to the saved option data on every access, so writes land in OptionSaveSet.Save
    /// directly.
    /// </summary>
    private DefaultDataSet _defaultOption { get { return OptionSaveSet.Save.defaultOption;  } }

    private void Start()
    {
        gameObject.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
    }

    void Update()
    {
        // Runs every frame so the window-size buttons follow full-screen toggles and resolution
        // changes.
        SetWindowSize();
    }

    public void ResetOptionValue()
    {
        _defaultOption.ResetValue();
        SetOptionViewValue();
        SetOptionValueSet();
    }

    /// <summary>
    /// Values arrive as floats. Flags use value &gt; 0, so 1 means on and 0 means off. Integer
    /// settings are truncated by a cast, e.g. 2.0 becomes quality level 2.
    /// </summary>
    public void OnSetParam(string s, float value)
    {
        switch (s)
        {
            case "FullScreen":
                Screen.fullScreen = value > 0;
                break;
            case "WindowSize":
                // Window size is stored only in windowed mode; a WindowSize value sent while in
                // full screen is dropped.
                if (!Screen.fullScreen)
                {
                    FullScreenSet.windowSize = (int)value;
                }
                break;
            case "Qsetting":
                QualitySettings.SetQualityLevel((int)value, true);
                break;
            case "Qsetting2":
                FullScreenSet.targetFrameRate = (int)value;
                break;

            // The "_n" suffix matches the index passed to _Confirmation.SetSelect in
            // SetOptionViewValue.
            case "Confirmation_0"://clQuick
                _defaultOption.quickLoadDialog = value > 0;
                break;
            case "Confirmation_1"://svQuick
                _defaultOption.quickSaveDialog = value > 0;
                break;
            case "Confirmation_2"://skip
                _defaultOption.skipDialog = value > 0;
                break;
            case "Confirmation_3":
                _defaultOption.optionDialog = value > 0;
                break;
            case "Confirmation_4"://btStar
                _defaultOption.battleStartDialog = value > 0;
                break;

        }

        // Runs after every key, including names that match no case.
        FullScreenSet.Check();
    }

    public void SetOptionViewValue()
    {
        _FullScreen.SetSelect(Screen.fullScreen);
        _windowSize.SetSelect(FullScreenSet.windowSize);
        _Qsetting.SetSelect(QualitySettings.GetQualityLevel());
        _Qsetting2.SetSelect(FullScreenSet.targetFrameRate);
        _Confirmation.SetSelect(0, _defaultOption.quickLoadDialog);
        _Confirmation.SetSelect(1, _defaultOption.quickSaveDialog);
        _Confirmation.SetSelect(2, _defaultOption.skipDialog);
        _Confirmation.SetSelect(3, _defaultOption.optionDialog);
        _Confirmation.SetSelect(4, _defaultOption.battleStartDialog);
    }

    /// <summary>
    /// Enables or disables all six window-size buttons from the given flag, without the resolution
    /// check of the overload below.
    /// </summary>
    public void SetWindowSize(bool fs)
    {
        int i = 0;
        for (i = 0; i < 6; i++)
        {
            _windowSize.ButtonSelect[i].SetActiveCheckText(!fs);
            _windowSize.ButtonSelect[i].enableClick = !fs;
        }
    }

    public void SetWindowSize()
    {
        // In full screen all six buttons are disabled and the resolution scan is skipped.
        if (Screen.fullScreen)
        {
            for (int i = 0; i < 6; i++)
            {
                _windowSize.ButtonSelect[i].SetActiveCheckText(!Screen.fullScreen);
                _windowSize.ButtonSelect[i].enableClick = !Screen.fullScreen;
            }
            return;
        }
        
        // Scans from the largest size (index 5) downward for the first one whose width and height
        // both fit the current resolution. ScreenSizeValue holds width/height pairs, so size n
        // sits at [n*2] and [n*2+1]. If none of sizes 5 to 1 fits, the loop ends with n = 0 and
        // size 0 stays enabled.
        int n = 5;

        for (; n > 0; n--)
        {
            int w = FullScreenSet.ScreenSizeValue[n * 2];
            int h = FullScreenSet.ScreenSizeValue[n * 2 + 1];

            if (Screen.currentResolution.width >= w)
            {
                if (Screen.currentResolution.height >= h)
                {
                    break;
                }
            }
        }

        // Buttons 0 through n are enabled and those above n are disabled, e.g. n = 3 leaves
        // buttons 4 and 5 unclickable.
        for (int i = 0; i < 6; i++)
        {
            if (i > n)
            {
                _windowSize.ButtonSelect[i].SetActiveCheckText(false);
                _windowSize.ButtonSelect[i].enableClick = false;
            }
            else
            {
                _windowSize.ButtonSelect[i].SetActiveCheckText(true);
                _windowSize.ButtonSelect[i].enableClick = true;
            }
        }
    }

    public void SetOptionValueSet()
    {

    }

    public void OnOpenClose(bool b)
    {
        if (b)
        {
            // The view is refreshed before activation so the panel opens showing current values.
            SetOptionViewValue();
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
