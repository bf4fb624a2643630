/*
 * Scrolls a data list through a fixed grid of prefab slots, and also wires keyboard and gamepad
 * navigation. Awake builds the pool, which is linked to itself, to two child edge objects
 * (targetUp, targetDown) that carry SimpleListExpanderTransition, and, when set in _navigation, to
 * external left and right Selectables. Selection flows from a slot's SimpleListExpanderReciever
 * into OnSelect here and into the required SelectedEventExpander, whose OnSelectEvent is forwarded
 * to m_OnSelect. SetDatas supplies the data, and every scroll path sets _viewLine and redraws
 * through SetViewDatas. SetScrollIndex also moves the selection to the slot that holds the
 * requested item.
 */
using CoreSystem;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
    /// <summary>
    /// スクロールリストを作成するクラス
    /// リストは 上から　左から に生成される
    /// リストの上下ボタンは　レイアウトの左上にセットする
    /// </summary>

    [AddComponentMenu("Core/Expander/List/SimpleListExpander")]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(SelectedEventExpander))]
    public class SimpleListExpander : MonoBehaviour, IScrollHandler
                                                      , IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        /// <summary>
        /// Read in Awake, so it must already be assigned when this object wakes. RequireComponent
        /// keeps such a component on the same object.
        /// </summary>
        [SerializeField, SetComponent("this")] SelectedEventExpander _selectedEventExpander;
        RectTransform _targetRect;
        [SerializeField] GameObject _Prefab;    //要素の生成GameObject

        public enum SelectDirect
        {
            none,   //画面外
            up,     //上
            down,   //下
            left,   //左
            right,  //右
            fit,    //範囲内
        }

        /// <summary>
        /// When set, slot k shows what slot _buff.Count-1-k would show otherwise. Selection,
        /// drawing, GetBuffIndex and wheel direction all apply this mirror.
        /// </summary>
        [SerializeField] bool _ListHight;   //リストの上下を反転する。

        /// <summary>
        /// Flips the sign of the line count that OnDrag derives from a drag.
        /// </summary>
        [SerializeField] bool _TouchReverse;    //スワイプ方向を反転する。

        /// <summary>
        /// Optional. Without it, wheel, drag and OnScroll(float) do not scroll, while SetDatas and
        /// SetScrollIndex still do.
        /// </summary>
        [SerializeField] Slider _slider;

        /// <summary>
        /// Slot pool in row-major order from the top-left, x*y objects in all. Awake fills it, and
        /// _buff[0] becomes the initial selectable.
        /// </summary>
        List<GameObject> _buff;                              //生成された要素
        List<object> _List;                                  //作成用動的リスト
        /// <summary>
        /// Complete data rows only: _List.Count divided by columns.
        /// </summary>
        [System.NonSerialized] public int MaxCount;          //リストの最大数
        /// <summary>
        /// Highest top line allowed. SetDatas keeps it at zero or above.
        /// </summary>
        public int MaxLine;                                  //縦に並ぶ数（スクロール用）
        /// <summary>
        /// x is columns and y is visible rows, both truncated to int. x must be at least 1, since
        /// several methods divide by it.
        /// </summary>
        [SerializeField] private Vector2 _ListCounts = Vector2.one;
        [SerializeField] int _viewLine;                      //表示している行
        /// <summary>
        /// Page-relative slot position of the selection. viewCount turns it into a data index.
        /// </summary>
        [SerializeField] int _ListIndex;                     //現在選択しているリストのインデックス

        [SerializeField] GameObject _infoList;               //個別情報表示用ObjectにSetするためのGameObject
        GameObject GameObject;
        /// <summary>
        /// Scales the prefab height into the drag distance for one line.
        /// </summary>
        private float _scrollPar = 1;
        /// <summary>
        /// Child objects created in CreatBuff. The pool's Up and Down sides are passed to
        /// NavigationSetters with these as targets.
        /// </summary>
        GameObject _targetUp;                                //ナビゲーションのコネクトポイント
        GameObject _targetDown;                              //ナビゲーションのコネクトポイント

        /// <summary>
        /// Active only while lines exist above the view. _downAw is active only while _viewLine
        /// &lt; MaxLine.
        /// </summary>
        [SerializeField] RectTransform _upAw;
        bool _upAwe;
        [SerializeField] RectTransform _downAw;
        bool _downAwe;
        private float _prefabHight;

        /// <summary>
        /// Only its Selectable targets are read. Left and right are linked to the pool in
        /// CreatBuff, and all four are exposed through the Navigation properties.
        /// </summary>
        [SerializeField] Navigation _navigation;


        [SerializeField] ExpanderButtonEvent m_OnSelect;

        [SerializeField,DisabledGroup("サウンド")] protected SoundResources _soundResources = null;
        [SerializeField, DisabledGroup("サウンド")] protected SoundResources.SoundType _TickSoundType = SoundResources.SoundType.Tick;
        [SerializeField, DisabledGroup("サウンド")] protected AudioClip _TickSound = null;
        /// <summary>
        /// Drag origin: the press y and the line shown at the press, both reset by OnEndDrag.
        /// </summary>
        private float startSwipe;
        private int startviewCount;
        private int swaipeCount;



        public SelectedEventExpander selectedEventExpander
        {
            get
            {
                return _selectedEventExpander;
            }
        }

        public RectTransform targetRect
        {
            get
            {
                _targetRect = _targetRect ?? this.GetComponent<RectTransform>();
                return _targetRect;
            }
        }

        /// <summary>
        /// Copies the pool into a new array on each call. It is valid only once CreatBuff has run.
        /// </summary>
        public GameObject[] buff
        {
            get
            {
                return _buff.ToArray();
            }
        }

        /// <summary>
        /// Selected data index. Example: 4 columns, _viewLine 3 and _ListIndex 1 give 13.
        /// </summary>
        [SerializeField] public int viewCount
        {
            get
            {
                return (_viewLine * (int)_ListCounts.x) + _ListIndex;
            }
        }

        public int viewLine
        {
            get
            {
                return _viewLine;
            }
            set
            {
                _viewLine = value;
            }
        }

        public int ListIndex
        {
            get
            {
                return _ListIndex;
            }
            set
            {
                _ListIndex = value;
            }
        }

        public bool IsStart
        {
            get
            {
                return _viewLine == 0;
            }
        }

        /// <summary>
        /// With data that fits on one page, MaxLine is 0 and this is true together with IsStart.
        /// </summary>
        public bool IsEnd
        {
            get
            {
                return _viewLine == MaxLine;
            }
        }

        /// <summary>
        /// Each of these gives the target's GameObject, or null when that direction is unset.
        /// </summary>
        public GameObject NavigationUp
        {
            get
            {
                return _navigation.selectOnUp != null ? _navigation.selectOnUp.gameObject : null;
            }
        }
        public GameObject NavigationDown
        {
            get
            {
                return _navigation.selectOnDown != null ? _navigation.selectOnDown.gameObject : null;
            }
        }
        public GameObject NavigationLeft
        {
            get
            {
                return _navigation.selectOnLeft != null ? _navigation.selectOnLeft.gameObject : null;
            }
        }
        public GameObject NavigationRight
        {
            get
            {
                return _navigation.selectOnRight != null ? _navigation.selectOnRight.gameObject : null;
            }
        }

        /// <summary>
        /// A SoundResources entry takes priority. Setting this changes only the fallback clip.
        /// </summary>
        public AudioClip TickSound
        {
            get
            {
                if (_soundResources != null)
                {
                    return _soundResources.GetTypeAudio(_TickSoundType);
                }
                return _TickSound;
            }
            set
            {
                _TickSound = value;
            }
        }

        // Use this for initialization
        private void Awake()
        {
            // The pool must exist before the listener is added and before _buff[0] is read. That
            // read also needs _ListCounts to yield at least one slot.
            _ListIndex = 0;
            CreatBuff();
            _selectedEventExpander.OnSelectEvent.AddListener(OnSelectReciever);
            // The first slot becomes the SelectedEventExpander's initial selectable.
            _selectedEventExpander.SelectSelectable = _buff[0].GetComponent<Selectable>();
        }
        void Start()
        {
        }

        // Update is called once per frame
        void Update()
        {

        }


        /// <summary>
        /// レシーバーから反応比を返します
        /// </summary>
        /// <param name="e"></param>
        public void OnSelectReciever(ButtonEventData e)
        {
            if (m_OnSelect.IsEvent)
            {
                m_OnSelect.Invoke(e);
            }
        }

        /// <summary>
        /// Turns the slot's fixed Index back into a page position when mirrored (8 slots, slot 2
        /// gives 5), then redraws so the info panel shows the new selection.
        /// </summary>
        public void OnSelect(SimpleListExpanderReciever e)
        {
            _ListIndex = _ListHight ? _buff.Count - 1 - e.Index : e.Index;
            SetViewDatas();
        }


        /// <summary>
        /// 上下は順番が逆
        /// </summary>
        /// <param name="o">リスト</param>
        /// <param name="rs">リセット？</param>
        public void SetDatas(List<System.Object> o, bool rs)
        {
            // Holds the caller's list by reference, so edits made to it later appear on the next
            // redraw.
            _List = o;
            MaxCount = _List.Count / (int)_ListCounts.x;
            int xx = _List.Count % (int)_ListCounts.x;

            // A partly filled last row adds one line. Example: 7 items, 2 columns and 3 visible
            // rows give MaxCount 3 and xx 1, so MaxLine = 3-3+1 = 1.
            MaxLine = MaxCount - (int)_ListCounts.y + (xx > 0 ? 1 : 0);
            // Clamped so that short data, which fits in fewer rows than are visible, gives 0
            // rather than a negative line.
            MaxLine = MaxLine < 0 ? 0 : MaxLine;

            if (_slider != null)
            {
                _slider.minValue = 0;
                _slider.maxValue = MaxLine;
            }

            if (rs == true)
            {
                _viewLine = 0;
                if (_slider != null)
                {
                    _slider.value = 0;
                }
            }
            else
            {
                _viewLine = (_viewLine > MaxLine ? MaxLine : _viewLine);
                if (_slider != null)
                {
                    _slider.value = _viewLine;
                }
            }
            SetViewDatas();

        }


        /// <summary>
        /// 動的線形リストの作成
        /// </summary>
        public void CreatBuff()
        {
            // Only the first call builds anything. Changing _ListCounts or _Prefab later does not
            // rebuild the pool.
            if (_buff != null)
            {
                return;
            }
            _buff = new List<GameObject>();

            // The edge objects are created before any slot, each with a transition that knows this
            // owner and its direction.
            _targetUp = new GameObject("targetUp");
            _targetUp.transform.SetParent(targetRect);
            SimpleListExpanderTransition upTransition = _targetUp.AddComponent<SimpleListExpanderTransition>();
            upTransition.SetInit(this);
            upTransition.selectDirect = SimpleListExpander.SelectDirect.up;

            _targetDown = new GameObject("targetDown");
            _targetDown.transform.SetParent(targetRect);
            SimpleListExpanderTransition downTransition = _targetDown.AddComponent<SimpleListExpanderTransition>();
            downTransition.SetInit(this);
            downTransition.selectDirect = SimpleListExpander.SelectDirect.down;

            ResetBuff();


            // Drag distance per line: prefab height times _scrollPar.
            _prefabHight = _Prefab.GetComponent<RectTransform>().sizeDelta.y * _scrollPar;

            GameObject ob;
            Vector2 size = _Prefab.GetComponent<RectTransform>().sizeDelta;
            int cou = 0;
            for (int y = 0; y < (int)_ListCounts.y; y++)
            {
                for (int x = 0; x < (int)_ListCounts.x; x++)
                {
                    ob = Instantiate(_Prefab);

                    ob.transform.SetParent(targetRect);
                    ob.name = cou.ToString();
                    RectTransform p = ob.GetComponent<RectTransform>();
                    p.localScale = Vector3.one;
                    p.anchorMax = new Vector2(0f, 1);
                    p.anchorMin = new Vector2(0f, 1);
                    p.pivot = new Vector2(0f, 1);
                    // Top-left anchor and pivot, with rows stepping down by negative height.
                    // Example: a 120x50 prefab at column 1, row 2 lands at (120, -100).
                    p.anchoredPosition = new Vector2(size.x * x, -size.y * y);

                    // Index stays this slot number. listIndex is overwritten with the data index
                    // on each redraw.
                    SimpleListExpanderReciever re = ob.AddComponent<SimpleListExpanderReciever>();

                    re.Set(this);
                    re.listIndex = cou;
                    re.Index = cou;
                    // The row decides selectDirection: top row up, bottom row down, any other row
                    // fit. With one visible row, y == 0 matches first, so the row is up.
                    if (y == 0)
                    {
                        re.selectDirection = SimpleListExpander.SelectDirect.up;
                    }
                    else if (y == (int)_ListCounts.y - 1)
                    {
                        re.selectDirection = SimpleListExpander.SelectDirect.down;
                    }
                    else
                    {
                        re.selectDirection = SimpleListExpander.SelectDirect.fit;
                    }

                    _buff.Add(ob);
                    cou++;
                }
            }

            // Navigation is wired only after every slot exists. The pool is passed with the column
            // count, and then with the two edge objects for PositionSide.Up and PositionSide.Down.
            NavigationSetters.SetterSelectable(_buff, (int)_ListCounts.x);
            NavigationSetters.SideSetter(_buff, _targetUp, PositionSide.Up, (int)_ListCounts.x);
            NavigationSetters.SideSetter(_buff, _targetDown, PositionSide.Down, (int)_ListCounts.x);

            // The external left and right targets are connected only when they are set in
            // _navigation.
            if (_navigation.selectOnLeft != null)
            {
                NavigationSetters.SideSetter(NavigationSetters.ToSelectable(_buff), _navigation.selectOnLeft, PositionSide.Left, (int)_ListCounts.x);
            }
            if (_navigation.selectOnRight != null)
            {
                NavigationSetters.SideSetter(NavigationSetters.ToSelectable(_buff), _navigation.selectOnRight, PositionSide.Right, (int)_ListCounts.x);
            }
        }

        /// <summary>
        /// 動的線形リストの静的作成
        /// </summary>
        public void ResetBuff()
        {
            // Destroys each slot object and clears the list, which stays non-null.
            _buff = (_buff == null ? new List<GameObject>() : _buff);
            for (int i = 0; i < _buff.Count; i++)
            {
                Destroy(_buff[i]);
            }
            _buff.Clear();
        }

        /// <summary>
        /// 現在の連結リストを再描画する
        /// </summary>
        public void UpdateViewDatas()
        {
            SetViewDatas();
        }

        /// <summary>
        /// 現在の連結リストを再構成する
        /// </summary>
        public void SetViewDatas()
        {
            // Nothing is drawn until SetDatas has supplied a list.
            if (_List != null)
            {
                for (int num = 0; num < _buff.Count; num++)
                {
                    if (_buff[num] != null)
                    {
                        // Example: 4 columns, 8 slots and _viewLine 1 map slot 0 to 4 and slot 7
                        // to 11. When mirrored, slot 0 maps to 11.
                        int n = _viewLine * (int)_ListCounts.x + num;
                        if (_ListHight == true)
                        {
                            n = (_viewLine * (int)_ListCounts.x) + (_buff.Count - 1 - num);
                        }

                        // Slots past the end of the data get null with their index n. Every slot
                        // needs an ISimpleListExpander component.
                        object dd = (n < _List.Count ? _List[n] : null);
                        _buff[num].GetComponent<ISimpleListExpander>().OnDrawData(dd, true, n);
                        // The name and listIndex follow the data index, so GetViewCount and
                        // GetRecieverIndex report data indices.
                        _buff[num].name = n.ToString();
                        _buff[num].GetComponent<SimpleListExpanderReciever>().listIndex = n;
                    }
                }

                if (_infoList != null)
                {
                    ISimpleListExpander ex = (_infoList.GetComponent<ISimpleListExpander>());

                    // The info panel shows the selected item, or null with -1 when viewCount is
                    // past the data end.
                    if (ex != null && viewCount < _List.Count)
                    {
                        ex.OnDrawData(_List[viewCount], false, viewCount);
                    }
                    else if (ex != null)
                    {
                        ex.OnDrawData(null, false, -1);
                    }
                }

                if (_upAw != null)
                {
                    _upAw.gameObject.SetActive(_viewLine > 0);
                }

                if (_downAw != null)
                {
                    _downAw.gameObject.SetActive(_viewLine < MaxLine);
                }

            }
        }

        /// <summary>
        /// バッファのTransを
        /// </summary>
        /// <param name="n">指定バッファ＠インデックス</param>
        /// <returns></returns>
        public GameObject GetBuff(int n)
        {
            // n is a slot position. Values at or beyond the pool size give null.
            if (n < _buff.Count)
            {
                return _buff[n];
            }
            return null;
        }

        /// <param name="n">スクロール量（マウスホイール）</param>
        public void SetScroll(float n)
        {
            // Each wheel event moves exactly one line, whatever the delta's size, and the mirror
            // inverts the direction. Unity's Slider clamps the stepped value to its range before
            // it is used as the line.
            if (_slider != null)
            {
                if (_ListHight == true)
                {
                    n = -n;
                }

                if (n > 0)
                {
                    _slider.value--;
                }
                if (n < 0)
                {
                    _slider.value++;
                }
                SetScrollAbs((int)_slider.value);
            }
        }

        /// <summary>
        /// スクロールバーの位置 0～1でMAX行 ゲージの位置で切り替わる
        /// </summary>
        /// <param name="n">行数</param>
        public void SetScrollAbs(int n)
        {
            // Neither clamps nor moves the slider. Callers keep n within 0..MaxLine.
            _viewLine = n;
            SetViewDatas();
        }

        /// <summary>
        /// スクロールバーの位置 0～1でリストのインデックス
        /// </summary>
        /// <param name="n"></param>
        public void SetScrollIndex(int n)
        {
            if (MaxLine > 0)
            {
                _viewLine = n / (int)_ListCounts.x;
                _viewLine = _viewLine < MaxLine ? _viewLine : MaxLine;

                if (_slider != null)
                {
                    _slider.value = _viewLine;
                }

                // The slot that will show item n is selected before the redraw fills it with data.
                _selectedEventExpander.SetSelectSelectable(GetBuffIndex(n));

                SetViewDatas();

            }
        }

        /// <summary>
        /// インデックス位置のバッファGameObjectを返す
        /// </summary>
        /// <param name="n">リストのインデックス</param>
        /// <returns></returns>
        public GameObject GetBuffIndex(int n)
        {
            int line = n / (int)_ListCounts.x;
            line = line < MaxLine ? line : MaxLine;

            int num = n - (line * (int)_ListCounts.x);
            return _buff[_ListHight ? _buff.Count - 1 - num : num];

        }

        /// <summary>
        /// マウスホイール
        /// </summary>
        /// <param name="eventData"></param>
        public void OnScroll(PointerEventData eventData)
        {
            // The check uses the line from before this event is applied. A wheel step away from
            // the top or bottom limit plays no tick, and a list with MaxLine 0 never ticks.
            if (!IsStart && !IsEnd)
            {
                if (TickSound != null)
                {
                    SoundManager.SoundManager5.Instance.PlaySystem(TickSound);
                }
            }
            //マウスホイールを回してスクロールをする
            SetScroll(eventData.scrollDelta.y);
        }


        /// <summary>
        /// Takes an absolute line, truncated and unclamped, and does nothing without a slider.
        /// </summary>
        public void OnScroll(float n)
        {
            if (_slider != null)
            { 
                SetScrollAbs((int)n);
            }
        }

        /// <summary>
        /// レシーバーよりインデックス識別値を取得する
        /// </summary>
        /// <param name="obj">作成された要素のGameObject</param>
        /// <returns></returns>
        public int GetViewCount(GameObject obj)
        {
            // Null or receiver-less objects give 0, the same value as data index 0.
            int c = 0;
            if (obj != null)
            {
                SimpleListExpanderReciever r = (obj.GetComponent<SimpleListExpanderReciever>());
                if (r != null)
                {
                    c = r.listIndex;
                }
            }
            return c;
        }

        public int GetRecieverIndex(Selectable sl)
        {
            int c = 0;
            if (sl != null)
            {
                // A non-null Selectable without a SimpleListExpanderReciever makes this read
                // throw.
                c = (sl.GetComponent<SimpleListExpanderReciever>().listIndex);
            }
            return c;
        }

        /// <summary>
        /// リスト索引用のオブジェクトを取得
        /// </summary>
        public object ListData => GetListData();

        /// <summary>
        /// リスト索引用のオブジェクトを取得
        /// </summary>
        /// <returns></returns>
        public object GetListData()
        {
            // Needs SetDatas first. It returns null when the selection points past the data end.
            if (viewCount < _List.Count)
            {
                return _List[viewCount];
            }
            else { return null; }
        }

        /// <summary>
        /// ドラッグ開始地点の取得
        /// </summary>
        /// <param name="eventData"></param>
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (_slider != null)
            {
                if (eventData.button != PointerEventData.InputButton.Left)
                {
                    return;
                }

                // Stores the press point and the line shown at the press, so OnDrag computes
                // offsets from the start of the drag.
                startSwipe = eventData.pressPosition.y;
                startviewCount = _viewLine;
            }
        }

        /// <summary>
        /// ドラッグ終了時の初期化
        /// </summary>
        /// <param name="eventData"></param>
        public void OnEndDrag(PointerEventData eventData)
        {
            if (_slider != null)
            {
                startSwipe = 0;
                startviewCount = 0;
            }
        }

        /// <summary>
        /// スワイプ操作
        /// </summary>
        /// <param name="eventData"></param>
        public void OnDrag(PointerEventData eventData)
        {
            if (_slider != null)
            {
                if (eventData.button != PointerEventData.InputButton.Left)
                {
                    return;
                }

                // Prevents a division by zero before CreatBuff or with a zero-height prefab.
                if (_prefabHight == 0)
                {
                    return;
                }

                float line;
                float def;
                if (_TouchReverse == false)
                {
                    line = eventData.position.y;
                    def = startSwipe;
                }
                else
                {
                    line = eventData.position.y;
                    def = startSwipe;
                }

                // Rows dragged since the press, truncated toward zero. Example: with _prefabHight
                // 50, an upward move of 120 px gives 2 lines. Moves shorter than one row have no
                // effect.
                int f = (int)((line - def) / _prefabHight);
                f = _TouchReverse ? -f : f;

                int scrollvalue = startviewCount + f;

                scrollvalue = scrollvalue > 0 ? scrollvalue : 0;
                // Kept within 0..MaxLine here, because SetScrollAbs applies no bounds.
                scrollvalue = scrollvalue < MaxLine ? scrollvalue : MaxLine;

                SetScrollAbs(scrollvalue);
                // The slider is updated after the redraw to match the chosen line.
                _slider.value = scrollvalue;
            }
            
        }
    }
}
