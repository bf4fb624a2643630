/*
 * Lets a UI object be dragged with the left mouse button. On begin drag it records how far the
 * press point sits from the drag target. On each drag it moves the target to follow the pointer,
 * optionally locked to one axis and kept inside a canvas. On end drag it puts the target back.
 * Awake must run first, because it captures the start anchored position, parent and sibling index
 * that ResetPosision restores. Each stage raises its own ExpanderButtonEvent carrying this object,
 * the pointer data, index -1 and an array holding only expanderData.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    [AddComponentMenu("Core/Expander/DrugDrop/DrugExpander")]
    [DisallowMultipleComponent]
    public class DrugExpander :
        MonoBehaviour,
        IBeginDragHandler, // Indicates that the implementer expects to receive a BeginDrag event after a pointer moves more than a certain amount with a button pressed over this object.
        IDragHandler, // Indicates that the implementer expects to receive Drag events while a pointer is down and being moved on this object.
        IEndDragHandler // interface to implement.
    {
        [SerializeField]
        private Canvas _DrugingTarget; // 所在canvas

        [SerializeField]
        private GameObject _DrugTarget; // 物體拖曳目標

        /// <summary>
        /// Anchored position captured in Awake and written back by ResetPosision.
        /// </summary>
        private Vector2 m_startPos;
        /// <summary>
        /// Offset subtracted from the pointer position in OnDrag so the grab point stays under the
        /// cursor; OnBeginDrag fills it according to _posMode.
        /// </summary>
        private Vector2 m_pointer; // record offset position

        /// <summary>
        /// Parent the target returns to in ResetPosision; Awake sets it, and SetPrentTarget can
        /// replace it.
        /// </summary>
        private Transform _parentBack; // 最後結果挪動
        private int _siblingIndex;

        public enum LockType
        {
            none,
            vertical,
            horizontal,
        }

        [SerializeField]
        private LockType m_dragLockType = LockType.none;

        [SerializeField]
        private int _posMode = 0;

        [SerializeField]
        private ExpanderData _expanderData;
        /// <summary>
        /// 拖曳鎖定方向
        /// </summary>
        public LockType dragLockType
        {
            get { return m_dragLockType; }
            set { m_dragLockType = value; }
        }
        [SerializeField]
        public string id = "";
        /// <summary>
        /// 按下按鈕觸發函式
        /// </summary>
        [SerializeField]
        private ExpanderButtonEvent m_OnBeginDrag = new ExpanderButtonEvent();
        public void AddBeginDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnBeginDrag.AddListener(ev);
        }
        public void RemoveBeginDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnBeginDrag.RemoveListener(ev);
        }
        /// <summary>
        /// Clears every listener, including those assigned in the Inspector, before adding the
        /// given one.
        /// </summary>
        public void SetBeginDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnBeginDrag.RemoveAllListeners();
            m_OnBeginDrag.AddListener(ev);
        }
        /// <summary>
        /// Replaces the event object itself, so listeners added to the old object are no longer
        /// raised; SetDrag and SetEndDrag behave the same way.
        /// </summary>
        public void SetBeginDrag(ExpanderButtonEvent ev)
        {
            m_OnBeginDrag = ev;
        }
        /// <summary>
        /// 按下按鈕吐丟放中函式
        /// </summary>
        [SerializeField]
        private ExpanderButtonEvent m_OnDrag = new ExpanderButtonEvent();
        public void AddDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnDrag.AddListener(ev);
        }
        public void RemoveDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnDrag.RemoveListener(ev);
        }
        public void SetDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnDrag.RemoveAllListeners();
            m_OnDrag.AddListener(ev);
        }
        public void SetDrag(ExpanderButtonEvent ev)
        {
            m_OnDrag = ev;
        }
        /// <summary>
        /// 按下按鈕吐丟放結束後函式
        /// </summary>
        [SerializeField]
        private ExpanderButtonEvent m_OnEndDrag = new ExpanderButtonEvent();
        public void AddEndDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnEndDrag.AddListener(ev);
        }
        public void RemoveEndDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnEndDrag.RemoveListener(ev);
        }
        public void SetEndDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnEndDrag.RemoveAllListeners();
            m_OnEndDrag.AddListener(ev);
        }
        public void SetEndDrag(ExpanderButtonEvent ev)
        {
            m_OnEndDrag = ev;
        }

        /// <summary>
        /// 使否啟用拖曳效果
        /// </summary>
        [SerializeField]
        private bool m_enableDrag = true;
        /// <summary>
        /// 使否啟用拖曳效果
        /// </summary>
        public bool enableDrag
        {
            get { return m_enableDrag; }
            set { m_enableDrag = value; }
        }

        /// <summary>
        /// 擴展座標
        /// </summary>
        [SerializeField]
        private Vector2 _ExtendPos = Vector2.zero;
        /// <summary>
        /// 按鈕延伸附加資訊
        /// </summary>
        public ExpanderData expanderData
        {
            get { return _expanderData; }
        }
        // Start is called before the first frame update
        void Start()
        {

        }
        // Update is called once per frame
        void Update()
        {

        }
        /// <summary>
        /// OnDrag stops when this returns false; as written it returns true in every case.
        /// </summary>
        public bool GetTargetEnabled() { 
            return true;
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            // All three drag handlers repeat the enable and left-button checks, so a right or
            // middle button drag moves nothing and raises no event.
            if (!enableDrag)
                return;

            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            // Cleared first so that mode 2's += starts from zero rather than from the previous
            // drag's offset.
            m_pointer = Vector2.zero;

            // 抓出點擊座標
            switch (_posMode)
            {
                // Example: a press at (100,50) with the target at (90,40) and _ExtendPos (5,5)
                // gives an offset of (5,5) in mode 1, (15,15) in mode 2 and (10,10) otherwise.
                case 1:
                    m_pointer.x = _ExtendPos.x;
                    m_pointer.y = _ExtendPos.y;
                    break;
                case 2:
                    m_pointer.x += eventData.pressPosition.x - _DrugTarget.transform.position.x + _ExtendPos.x;
                    m_pointer.y += eventData.pressPosition.y - _DrugTarget.transform.position.y + _ExtendPos.y;
                    break;
                default:
                    m_pointer.x = eventData.pressPosition.x - _DrugTarget.transform.position.x;
                    m_pointer.y = eventData.pressPosition.y - _DrugTarget.transform.position.y;
                    break;
            }

            // The second argument is null here; only OnEndDrag passes the object the pointer was
            // over.
            m_OnBeginDrag.Invoke(new ButtonEventData(
                this.gameObject,
                null,
                eventData,
                -1,
                new ExpanderData[] { expanderData }
                ));
        }
        public void OnEndDrag(PointerEventData eventData)
        {
            if (!enableDrag)
                return;

            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            // Runs before the end listeners, so a target that was moved under the canvas is
            // already back under its parent when they see it.
            ResetPosision();

            // eventData.pointerEnter, the object the pointer last entered, goes in the second
            // argument.
            m_OnEndDrag.Invoke(new ButtonEventData(
                this.gameObject,
                eventData.pointerEnter,
                eventData,
                -1,
                new ExpanderData[] { expanderData }
                ));
        }

        // 回去復歸位置
        public void ResetPosision()
        {
            // Acts only when the parent changed; if _DrugingTarget is unset the target is never
            // moved to another parent, so it stays where it was dropped. The sibling index is set
            // after SetParent because SetParent places the child last.
            if (_DrugTarget.transform.parent != _parentBack)
            {
                _DrugTarget.transform.SetParent(_parentBack);
                _DrugTarget.transform.SetSiblingIndex(_siblingIndex);
                _DrugTarget.GetComponent<RectTransform>().anchoredPosition = m_startPos;

            }
        }
        public void OnDrag(PointerEventData eventData)
        {
            if (!enableDrag)
                return;

            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (GetTargetEnabled() == false)
                return;

            // SetParent keeps the world position by default, so the move computed below is not
            // disturbed.
            if (_DrugingTarget != null)
            {
                _DrugTarget.transform.SetParent(_DrugingTarget.transform);
            }
            // Starts from the current world position so a locked axis keeps its value. Example:
            // with the pointer at (400,250) and offset (20,10), no lock gives (380,240), while a
            // vertical lock changes only y to 240.
            var pos = _DrugTarget.transform.position;
            switch (dragLockType)
            {
                case LockType.none:
                    pos.x = eventData.position.x - m_pointer.x;
                    pos.y = eventData.position.y - m_pointer.y;
                    break;
                case LockType.vertical:
                    pos.y = eventData.position.y - m_pointer.y;
                    break;
                case LockType.horizontal:
                    pos.x = eventData.position.x - m_pointer.x;
                    break;
            }
            _DrugTarget.transform.position = pos;

            if (_DrugingTarget != null)
            {
                // GetWorldCorners puts the bottom-left corner at index 0 and the top-right corner
                // at index 2. Each of the next lines therefore compares one edge of the target
                // with the same edge of the canvas and shifts the target back by the overshoot.
                // Example: a canvas left edge at 0 and a target left edge at -30 add 30 to x.
                var targetPos = _DrugTarget.transform.position;
                Vector3[] fourCornersArray = new Vector3[4];
                _DrugTarget.GetComponent<RectTransform>().GetWorldCorners(fourCornersArray);
                Vector3[] fourCornersArray2 = new Vector3[4];
                _DrugingTarget.GetComponent<RectTransform>().GetWorldCorners(fourCornersArray2);
                targetPos.x += (fourCornersArray[0].x < fourCornersArray2[0].x) ? fourCornersArray2[0].x - fourCornersArray[0].x : 0; // 左
                targetPos.x -= (fourCornersArray[2].x > fourCornersArray2[2].x) ? fourCornersArray[2].x - fourCornersArray2[2].x : 0; // 右
                targetPos.y += (fourCornersArray[0].y < fourCornersArray2[0].y) ? fourCornersArray2[0].y - fourCornersArray[0].y : 0; // 下
                targetPos.y -= (fourCornersArray[2].y > fourCornersArray2[2].y) ? fourCornersArray[2].y - fourCornersArray2[2].y : 0; // 上
                _DrugTarget.transform.position = targetPos;
            }

            m_OnDrag.Invoke(new ButtonEventData(
                this.gameObject,
                null,
                eventData,
                -1,
                new ExpanderData[] { expanderData }
                ));

        }
        [System.Obsolete]
        public static GameObject GetDropGameObject(List<GameObject> obj, GameObject tar)
        {
            // Returns the first element equal to tar, or null when nothing matches or the list is
            // empty.
            return obj.FirstOrDefault(a => a.Equals(tar));
        }
        [System.Obsolete]
        public static GameObject GetDropGameObject(GameObject[] obj, GameObject tar)
        {
            return GetDropGameObject(new List<GameObject>(obj), tar);
        }
        [System.Obsolete]
        public static GameObject GetDropGameObject(GameObject obj, GameObject tar)
        {
            // Returns obj only when it equals tar, otherwise null.
            if (!obj.Equals(tar))
                return null;

            return obj;
        }

        /// <summary>
        /// Changes only where ResetPosision sends the target; the sibling index and start position
        /// saved in Awake stay as they were.
        /// </summary>
        public void SetPrentTarget(Transform p)
        {
            _parentBack = p;
        }
        /// <summary>
        /// Runs before any drag, so the values ResetPosision restores describe the target's layout
        /// at load time.
        /// </summary>
        private void Awake()
        {
            m_startPos = _DrugTarget.GetComponent<RectTransform>().anchoredPosition;
            _parentBack = _DrugTarget.transform.parent;
            _siblingIndex = _DrugTarget.transform.GetSiblingIndex();
        }
    }
}
