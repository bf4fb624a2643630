/*
 * Supplies the H category (data group 2), which unlocks by scene log instead of by image. As with
 * the CG handler, ExtraButtonHandler drives OnShowHide. On show, the handler passes the sets and
 * counts to ExtraEventHandler, which calls GetButtonDatas for each slot. A set's ident is a
 * semicolon list of scene names, and all of them are passed to CheckSceneLog2.
 */
namespace ExtraScene
{
    using System.Collections.Generic;
    using DataSet;
    using CoreSystem;

    public class ExtraHHandler : CoreSystem.CoreMonoBehaviour,IExtraEventHandler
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
            List<ExtraDataSet> datas = ExtraSceneDatas.Instance.GetData(2);
            int[] count = GetCount(datas);
            this._ExtraEvent.SetData(datas, count);

            this._panel.SetActive(true);
        }

        public void OnHide()
        {
            IsShow = false;
            this._panel.SetActive(false);
        }

        public int[] GetCount(List<ExtraDataSet> ex)
        {
            int[] count = new int[2];
            for (int i = 0; i < ex.Count; i++)
            {
                // Trailing semicolons are trimmed before splitting, so "a;b;" gives {"a", "b"}; an
                // empty ident gives {""}, so title[0] always exists.
                string[] title = ex[i].ident.TrimEnd(';').Split(';');
                if (SystemDataSet.Save.advDataControl.CheckSceneLog2(title) || title[0] == "open" || GameDatas.debugSwitch[0])
                {
                    count[0]++;
                }
                // Counts sets rather than images: [0] is unlocked sets and [1] is all sets, so 3
                // of 8 gives 37 percent.
                count[1]++;
            }

            return count;
        }

        public ButtonDatas GetButtonDatas(int nx, List<ExtraDataSet> dat)
        {
            ButtonDatas btnData = new ButtonDatas();
            btnData.index = nx;
            btnData.exData = dat[nx];
            
            ExtraDataSet data = dat[nx];

            string[] title = data.ident.TrimEnd(';').Split(';');
            btnData.ident = title[0];

            if (SystemDataSet.Save.advDataControl.CheckSceneLog2(title) || title[0] =="open" || GameDatas.debugSwitch[0])
            {
                btnData.file = data.thum;
                btnData.name = data.name;
                btnData.view = true;
            }
            else
            {
                btnData.file = "";
                btnData.name = "";
                btnData.view = false;
            }

            // A now of -1 keeps the slot's count text hidden, since that text is shown only above
            // zero.
            btnData.now = -1;
            btnData.max = 0;

            return btnData;
        }

    }
}
