/*
 * Declares interfaces for modal screens, UI event targets, selection data, option handling and
 * startup callbacks. Those that extend IEventSystemHandler can be reached through Unity's
 * ExecuteEvents on a GameObject.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// Contract for a modal screen. OnLoadAsset, OnOpen and OnClose return IEnumerator, so they can run
/// as coroutines over several frames.
/// </summary>
public interface ICoreModalControl
{
    bool GetFocusActive();
    bool GetEnabled();
    void SetEnabled(bool e);
    GameObject GetGameObject();
    int GetSelectableTabListCount();
    void SetRaycastEnabled(bool b);
    IEnumerator OnLoadAsset();
    void OnPreOpen(GameObject robj);
    IEnumerator OnOpen();
    IEnumerator OnClose();
    void StopPrtocess();
    void OnKeyUpdate();
    void OnRightClick();
    void OnClick();
    void CallUpdateDrawEvent();
}
public interface ICallUpdareDraw
{
    void OnCallUpdareDraw();
}

/// <summary>
/// Receives directional navigation requests together with the button event that caused them.
/// </summary>
public interface IOnSelectToCallBack : IEventSystemHandler
{
    void OnSelectToUp(CoreSystem.Expander.ButtonEventData e);
    void OnSelectToDown(CoreSystem.Expander.ButtonEventData e);
    void OnSelectToLeft(CoreSystem.Expander.ButtonEventData e);
    void OnSelectToRight(CoreSystem.Expander.ButtonEventData e);
}

public interface IShowDebugMonitor
{
    string[] ShowDebugMonitor();
}

public interface IShowInfo : IEventSystemHandler
{
    void InfomationDrawData(object u);
    void InfomationDrawData();
}

public interface IObjectRectActiveReciever : IEventSystemHandler
{
    void SetScreenFoucas(RectTransform rect);
}

/// <summary>
/// Untyped selection storage keyed by a System.Type; the generic form below fixes the type at
/// compile time.
/// </summary>
public interface ISelectedData : IEventSystemHandler
{
    void SetSelectedData(System.Object d,System.Type t);
    System.Object GetSelectedData(System.Type t);
}

public interface ISelectedData<T1> : IEventSystemHandler
{
    void SetSelectedData(T1 d);
    T1 GetSelectedData(T1 d);
}

internal interface ISaveInfomationBase
{
    void SetSaveInfomationData(UserSavedataAttach at,bool pt);
}

public interface IInformationCutin
{
    IEnumerator OnOpenMotion(string txt);
}

internal interface IOptionHandler
{
    void ResetOptionValue();
    void OnSetParam(string s, float b);
    void SetOptionViewValue();
}

namespace CoreSystem
{
    public interface IOptionDataSetBase
    {
        void ResetValue();
    }

    public interface IStatusHandler
    {
        void UpdateData();
        void SetData(params object[] obj);
        void ClearData();
    }

    /// <summary>
    /// Startup hooks split between the Awake and Start phases.
    /// </summary>
    public interface IGameStarterCallback
    {
        void AwakeCallBack();
        void StartCallBack();
    }
}
