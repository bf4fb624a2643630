/*
 * Supplies the CG category (data group 0) of the extras screen. ExtraButtonHandler calls
 * OnShowHide to show or hide the panel. On show, the handler fetches the group's sets, totals the
 * seen and available images, and passes both to the ExtraEventHandler on the same object. That
 * handler then calls back into GetButtonDatas for each visible slot.
 */
using System.Collections.Generic;
using DataSet;
using CoreSystem;

namespace ExtraScene
{
    public class ExtraCgHandler : CoreSystem.CoreMonoBehaviour,IExtraEventHandler
    {
        [UnityEngine.SerializeField]
        [SetComponent("panel")]
        private UnityEngine.GameObject _panel;

        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("this")]
        private ExtraEventHandler _ExtraEvent;

        void Awake()
        {
            this._panel.SetActive(false);
        }

        void Start()
        {
        }

        void Update()
        {
        }

        public void OnShowHide(bool b)
        {
            if (b)
            {
                OnShow();
            }
            else
            {
                OnHide();
            }
        }
        public void OnShow()
        {
            IsShow = true;
            List<ExtraDataSet> datas = ExtraSceneDatas.Instance.GetData(0);
            int[] count = GetCount(datas);
            this._ExtraEvent.SetData(datas, count);

            this._panel.SetActive(true);
        }

        public void OnHide()
        {
            IsShow = false;
            this._panel.SetActive(false);
        }
        
        /// <summary>
        /// Sums seen images into [0] and all images into [1] over every set; for example, sets with
        /// 3 of 5 and 0 of 4 seen give {3, 9}, which shows as 33 percent.
        /// </summary>
        public int[] GetCount(List<ExtraDataSet> da)
        {
            int[] data = new int[2];
            for(int i=0; i < da.Count; i++)
            {
                data[0] += CoreSystem.SystemDataSet.Save.advDataControl.GetImageLogCount2(da[i].data);
                data[1] += da[i].dataCount;
            }
            return data;
        }

        public ButtonDatas GetButtonDatas(int nx, List<ExtraDataSet> dat)
        {
            ButtonDatas btnData = new ButtonDatas();
            btnData.index = nx;
            btnData.exData = dat[nx];
            
            ExtraDataSet data = dat[nx];
            btnData.ident = data.ident;

            // A set unlocks when any of its images is logged, when its ident is "open", or when
            // debug switch 0 is on. Locked sets get an empty file and a button that cannot be
            // clicked.
            if (SystemDataSet.Save.advDataControl.GetImageLogCount2(data.data) > 0 || data.ident =="open" || GameDatas.debugSwitch[0])
            {
                btnData.file = data.thum;
                btnData.view = true;
            }
            else
            {
                btnData.file = "";
                btnData.view = false;

            }

            // Debug switch 1 shows every set as fully seen without unlocking it.
            if (GameDatas.debugSwitch[1])
            {
                btnData.now = data.dataCount;
            }
            else
            {
                btnData.now = SystemDataSet.Save.advDataControl.GetImageLogCount2(data.data);
            }
            btnData.max = data.dataCount;

            return btnData;
        }
    }
}
