/*
 * Lays out one category of extras in pages of 36 slots, with up to 12 page buttons and a
 * completion percentage. SetData receives the sets and counts from a category handler. Each page
 * rebuild asks the IExtraEventHandler on the same GameObject for a ButtonDatas per slot and passes
 * it to the slot buttons. The current page lives in the static ExtraControl.Page, so it is shared
 * with the tab handler.
 */
using CoreSystem;
using CoreSystem.Expander;
using System.Collections.Generic;
using DataSet;

namespace ExtraScene
{
    public class ExtraEventHandler : CoreSystem.CoreMonoBehaviour
    {
        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("panel/Select/item{0}", 36)]
        private ExtraCgButtonHandler[] _items;

        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("panel/Pages/Button{0}", 12)]
        private CoreSystem.Expander.ButtonExpander[] _pages;

        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("panel/Par")]
        private ValueControl _par;

        [UnityEngine.SerializeField]
        [CoreSystem.SetComponent("panel/Title")]
        private ValueControl _title;

        public int maxPage = 0;
        public float maxCount = 0;
        public float nowCount = 0;

        [UnityEngine.SerializeField]
        private int _mode;

        private ButtonEventData _OnClick;

        private List<ExtraDataSet> _datas;

        private List<ButtonDatas> _itemList = new List<ButtonDatas>();

        void Start()
        {
            
        }

        void Update()
        {
        }

        public void SetData(List<ExtraDataSet> da,int[] mm)
        {
            // The counts must be stored before SetInitPages, which computes the percentage from
            // them.
            this.nowCount = mm[0];
            this.maxCount = mm[1];

            this._datas = da;

            this.SetInitPages(_datas.Count);
            this.UpdateLists(ExtraControl.Page);
        }

        public void UpdatePages()
        {
            this.UpdateLists(ExtraControl.Page);
        }

        public void UpdateLists(int n)
        {
            ExtraControl.Page = n;
            _itemList = GetLists(ExtraControl.Page);
            // Assumes at least 36 slot handlers; slots past the page's data are cleared.
            for (int i = 0; i < 36; i++)
            {
                if (i < _itemList.Count)
                {
                    this._items[i].SetData(_itemList[i]);
                }
                else
                {
                    this._items[i].ClearData();
                }
            }
            for (int i = 0; i < this._pages.Length; i++)
            {
                this._pages[i].interactable = (i != ExtraControl.Page);
            }
        }

        public void SetInitPages(int cn)
        {
            // For example, 37 sets give 2 pages and 36 give 1; with no sets, maxPage is 0 and all
            // page buttons are hidden.
            this.maxPage = UnityEngine.Mathf.CeilToInt(cn / 36.0f);
            for (int i = 0; i < this._pages.Length; i++)
            {
                this._pages[i].gameObject.SetActive((i < this.maxPage));
            }

            if (_title != null)
            {
                _title.text = "";
            }
            
            // Completion is cut down to a whole percent; for example, 3 of 8 gives 37. A zero
            // total shows 0 instead of dividing by zero.
            this._par.value1 = this.maxCount > 0 ? (int)((this.nowCount/ this.maxCount) *100d) : 0;
            this.UpdatePages();
        }

        public void SetPages(ButtonEventData e)
        {
            ExtraControl.Page = e.buttonIndex;
            this.UpdatePages();
        }

        public void SetPages(int n)
        {
            ExtraControl.Page = n;
            this.UpdatePages();
        }

        public List<ButtonDatas> GetLists(int pg)
        {
            List<ButtonDatas> dats = new List<ButtonDatas>();
            for (int i = 0; i < 36; i++)
            {
                // Page pg covers indexes 36*pg to 36*pg+35, so page 1 starts at 36. Indexes past
                // the list end add nothing, so a page beyond the data returns an empty list.
                var cnt = (36 * pg) + i;
                var expand = GetComponent<IExtraEventHandler>();

                if (cnt < _datas.Count)
                {
                    dats.Add(expand.GetButtonDatas(cnt, _datas));
                }
            }
            return dats;
        }

        public void OnInfomationShow(ButtonEventData ev)
        {
            ButtonDatas btn = ev.expanderData[0].Get<ButtonDatas>();
            // Only unlocked entries set the title; a locked one leaves the previous text.
            if(btn.view)
            {
                this._title.text = btn.name;
            }        
        }
    }
}
