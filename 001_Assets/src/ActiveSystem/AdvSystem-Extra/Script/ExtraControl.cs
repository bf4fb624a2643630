/*
 * Hosts the extras screen as a modal and holds its shared state. The tab and page handlers read
 * and write the static Extramode and Page fields, and ResetScene restores them. On first open, the
 * coroutine mounts the image bundle, reads the data sets and lets ExtraButtonHandler show the
 * current category. Slot clicks then either open the image viewer with a set's seen images or jump
 * to a story node through the modal control.
 */
using System.Collections.Generic;
using DataSet;
using CoreSystem;

namespace ExtraScene
{
    /// <summary>
    /// Member order matters: ExtraButtonHandler uses tab button indices 0 to 4 directly as these
    /// values.
    /// </summary>
    public enum ExtraMode
    {
        CG,
        ALL,
        H,
        BGM,
        ETC
    }

    public class ExtraControl : ControlBase, IModalStartDelay
    {
        /// <summary>
        /// These fields are static, so the chosen tab and page outlive this object; ResetScene puts
        /// them back to CG and page 0.
        /// </summary>
        public static ExtraMode Extramode = ExtraMode.CG;

        public static int Page = 0;
        
        [UnityEngine.SerializeField]
        private ExtraButtonHandler _ExtraButton;

        [UnityEngine.SerializeField]
        private bool _fullopen;

        [UnityEngine.SerializeField]
        private UnityEngine.Events.UnityEvent _OnOpen;

        public static void ResetScene()
        {
            Extramode = ExtraMode.CG;
            Page = 0;
            ExtraAdvSwitchHandler.ButtonReset();
        }

        private void Awake()
        {
            // This inspector flag turns on debug switch 0, which the handlers treat as unlocking
            // every entry.
            if(_fullopen)CoreSystem.GameDatas.SetDebugSwitch(0, true);
        }

        void Start()
        {
            CoreModalControl.Instance.ActiveModal(this.gameObject);
        }

        void Update()
        {
        }

        public override System.Collections.IEnumerator OnOpen()
        {
            // A repeated open only restores input; the setup below runs only while IsShow is
            // false.
            if (IsShow)
            {
                this.OnUnlockInput();
            }
            else
            {
                // The bundle is mounted and the data read before UpdateButton shows a panel, whose
                // slots load thumbnails under the extraimage@ prefix.
                yield return CoreSystem.AssetLoad.AssetBundleMount("extraimage");
                ExtraSceneDatas.ReadDataSet();
                IsShow = true;
                this._ExtraButton.UpdateButton();
                _OnOpen.Invoke();

                yield return _FrontView.OpenMotion(0.3f);
                this.OnUnlockInputFirst();
            }
        }

        public override System.Collections.IEnumerator OnClose()
        {
            IsShow = false;
            this.OnlockInput();
            CoreSystem.SoundManager.SoundManager5.Instance.StopBgm(0.2f);
            yield return _FrontView.CloseMotion(0.2f);
        }

        public override void OnKeyUpdate()
        {
            

        }

        public void OnViewShow(CoreSystem.Expander.ButtonEventData ev)
        {
            CoreSystem.Expander.ExpanderData data = ev.expanderData[0];
            ButtonDatas btn = data.Get<ButtonDatas>();
            if (btn.view)
            {
                if (!string.IsNullOrEmpty(btn.file) || GameDatas.debugSwitch[0])
                {
                    List<string> ls = new List<string>();
                    ExtraDataSet dat = btn.exData;
                    // Collects only those images of the set already in the image log, or all of
                    // them under debug switch 0; for a set of 5 with 2 seen, the viewer receives
                    // those 2 entries in set order.
                    for (int i = 0; i < dat.dataCount; i++)
                    {
                        if (SystemDataSet.Save.advDataControl.CheckImageLog(dat.data[i]) || GameDatas.debugSwitch[0])
                        {
                            ls.Add(dat.data[i]);
                        }
                    }
                        
                    if (dat != null)
                    {
                        this.OnlockInput();
                        this.PlaySound(soundResources.Tick);
                        var imgv = CoreModalControl.Instance.GetModal<ImageViewerControl>("ViewCanvas");
                        if (imgv != null)
                        {
                            imgv.Set(ls.ToArray());
                            CoreModalControl.Instance.ActiveModal("ViewCanvas");
                        }
                    }
                }
            }
        }

        public void OnPlayShow(CoreSystem.Expander.ButtonEventData ev)
        {
            ButtonDatas btn = ev.expanderData[0].Get<ButtonDatas>();
            if (btn.view)
            {
                if (!string.IsNullOrEmpty(btn.file) || GameDatas.debugSwitch[0])
                {
                    ExtraDataSet dat = btn.exData;
                    if (dat != null)
                    {
                        this.OnlockInput();
                        this.PlaySound(soundResources.Tick);
                        // The second data entry is parsed as an int and passed first, and the
                        // first entry is passed second; int.Parse throws if that entry is not a
                        // number.
                        CoreModalControl.Instance.RestorModalGoToNode(int.Parse(dat.data[1]), dat.data[0]);
                    }
                }
            }
        }

    }
}
