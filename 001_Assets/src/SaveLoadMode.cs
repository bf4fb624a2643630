/*
 * Holds the screenshot texture used as a save thumbnail and runs quick save, quick load, slot
 * save, slot load and recall through the shared GameDatas instance. SnapScreen replaces the stored
 * texture with a scaled screen capture, and each save path writes that texture together with the
 * data and then destroys it. Each load first plays the front view's closing motion when that
 * object exists, then starts loading. The static OnShow and OnHide methods pass their calls on to
 * SaveLoadControl.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using CoreSystem;
using UnityEngine.Events;
using CoreSystem.SoundManager;

[AddComponentMenu("Core/SaveLoadMode")]
public class SaveLoadMode : CoreMonoBehaviour
{
    [SerializeField] AudioClip _execAudio;


    /// <summary>
    /// Thumbnail for the next save; SnapScreen replaces it or outside code assigns it, and it is
    /// destroyed after each save and when the screen closes.
    /// </summary>
    Texture2D _shot;
    bool _isOpen;
    public Texture2D shot
    {
        set { _shot = value; }
        get { return _shot; }
    }

    void Start()
    {

    }

    void Update()
    {
    }

    public IEnumerator SnapScreen()
    {
        // Waiting for the end of the frame lets ReadPixels read the fully rendered frame.
        yield return new WaitForEndOfFrame();

        CDebug.Sys("SnapScreen.Screen= {0}x{1}", Screen.width, Screen.height);

        // The previous capture is destroyed before a new one is made.
        GameObject.Destroy(_shot);
        _shot = new Texture2D(Screen.width, Screen.height, TextureFormat.RGB24, false);
        _shot.ReadPixels(new Rect(0, 0, Screen.width, Screen.height), 0, 0, false);

        // Scales the full-screen capture down to 320x180.
        TextureScale.Bilinear(_shot, 320, 180);

        CDebug.Sys("SnapScreen.m_shot= {0}x{1}", _shot.width, _shot.height);
    }

    public void QuickSaveCall(bool b)
    {
        StartCoroutine(QuickSaveShow(b));
    }
    public void DestroySnap()
    {
        GameObject.Destroy(_shot);
    }

    /// <summary>
    /// With sp true, a new screenshot is taken first; otherwise the current _shot is saved. The
    /// quickSaveDialog option decides whether a yes/no confirmation comes before the final notice.
    /// </summary>
    System.Collections.IEnumerator QuickSaveShow(bool sp)
    {
        if (sp)
        {
            yield return SnapScreen();
        }

        if (OptionSaveSet.Save.defaultOption.quickSaveDialog)
        {
            DialogControl.QueueDialog("",
                    TextResource.Get("system_saveload", "dialog_quicksave"),
                    delegate (bool b)
                    {
                        if (b)
                        {
                            CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(_execAudio);
                            // The save itself runs in the callback of this notice dialog.
                            DialogControl.QueueDialog(
                              "",
                              TextResource.Get("system_saveload", "dialog_quicksaved"),
                              QuickSaveShowCallback,
                              0f
                          );
                        }
                    },
                    DialogControl.Mode.YesNo
                    );
        }
        else
        {
            DialogControl.QueueDialog(
                    "",
                    TextResource.Get("system_saveload", "dialog_quicksaved"),
                    QuickSaveShowCallback,
                    0f
                );
        }
    }

    /// <summary>
    /// Saves into slot 0 whatever the dialog result, registers the slot, writes the system data and
    /// frees the thumbnail.
    /// </summary>
    void QuickSaveShowCallback(bool b)
    {
        //セーブ
        GameDatas.Instance.SaveUserDatas(0, _shot);
        GameDatas.Instance.saveloadUserCheckAdd(0);
        GameDatas.Instance.SaveSystemDatas();
        GameObject.Destroy(_shot);

    }

    public bool IsQuickLoadCall
    {
        get
        {
            return GameDatas.Instance.savedataList[0] != null;
        }
    }

    /// <summary>
    /// Returns true whenever slot 0 has data, even if the user later declines the confirmation.
    /// </summary>
    public bool QuickLoadCall()
    {
        
        if (GameDatas.Instance.savedataList[0] != null)
        {
            if (OptionSaveSet.Save.defaultOption.quickLoadDialog)
            {
                DialogControl.QueueDialog("",
                      TextResource.Get("system_saveload", "dialog_quickload"),
                      delegate (bool b)
                      {
                          if (b)
                          {
                              StartCoroutine(QuickLoadCallback());
                          }
                      },
                      DialogControl.Mode.YesNo,
                      true
                      );
            }
            else
            {
                StartCoroutine(QuickLoadCallback());
            }

            return true;
        }
        return false;
    }
    /// <summary>
    /// Closes the front view over 0.4 s when it is found, then loads slot 0.
    /// </summary>
    IEnumerator QuickLoadCallback()
    {
        GameObject fgo = GameObject.Find("CoreSystem/FrontView");
        if (fgo != null)
        {
            FrontView fv = fgo.GetComponent<FrontView>();
            yield return fv.CloseMotion(0.4f);
        }
        //読み込み
        GameDatas.Instance.LoadProcess(0);
    }

    //セーブ画面 => セーブ
    public void UserSaveCallback(int n)
    {
        // n is a button position and is converted to a save index here.
        int proc = OptionSaveSet.Save.GetSaveNumber(n);
        GameDatas.Instance.SaveUserDatas(proc, _shot);
        GameDatas.Instance.saveloadUserCheckAdd(proc);
        GameDatas.Instance.SaveSystemDatas();
        GameObject.Destroy(_shot);
    }

    //選択　ロード
    public IEnumerator UserLoadCallback(int n)
    {
        // Closes the front view if it exists, then converts n to a save index and loads that slot.
        GameObject fgo = GameObject.Find("CoreSystem/FrontView");
        if (fgo != null)
        {
            FrontView fv = fgo.GetComponent<FrontView>();
            yield return fv.CloseMotion(0.4f);
        }
        //読み込み
        int proc = OptionSaveSet.Save.GetSaveNumber(n);
        GameDatas.Instance.LoadProcess(proc);
    }

    public void UserStorCall()
    {
        // Stores the user data, then writes the system data.
        GameDatas.Instance.saveUserDatasStor();
        GameDatas.Instance.SaveSystemDatas();
    }

    //戻るロード
    public bool UserRestorLoadCall()
    {
        // Always returns true; the recall itself runs later in the coroutine.
        StartCoroutine(UserRestorLoadCallback());
        return true;
    }

    //戻るロード
    public IEnumerator UserRestorLoadCallback()
    {

        GameObject fgo = GameObject.Find("CoreSystem/FrontView");
        if (fgo != null)
        {
            FrontView fv = fgo.GetComponent<FrontView>();
            yield return fv.CloseMotion(0.4f);
        }
        //読み込み
        GameDatas.Instance.RecallProcess();
    }

    public static void OnShow(SaveLoadControl.ModeType m)
    {
        // The one-argument form passes false as the title flag, so the home button stays usable.
        OnShow(m, false);
    }
    public static void OnShow(SaveLoadControl.ModeType m, bool b)
    {
        SaveLoadControl.OnShow(m, b);
    }
    public static void OnHide(UnityEngine.GameObject o)
    {
        SaveLoadControl.OnHide(o);
    }
}
