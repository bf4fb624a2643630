/*
 * Generic drag behaviour for a UI element wrapped by an ExpanderBase, whose inner Selectable must
 * be active and interactable for a drag to proceed. Begin drag stores this object in the static
 * ExpanderEventBase.selectTarget, stops the target's CanvasGroup from blocking raycasts and lifts
 * the target onto a named plane. Drag moves the target only while selectTarget is set. End drag
 * records the object under the pointer as selectTargetDrop, raises the end event and puts the
 * target back. Because selectTarget is static, every instance shares it, and a later begin drag
 * overwrites it. The GetDropGameObject helpers let listeners test where a drop landed.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    [RequireComponent(typeof(CanvasGroup))]
    public class DrugExpanderBase<T, X> :
        UIBehaviour,
        IBeginDragHandler, // Indicates that the implementer expects to receive a BeginDrag event after a pointer moves more than a certain amount with a button pressed over this object.
        IDragHandler, // Indicates that the implementer expects to receive Drag events while a pointer is down and being moved on this object.
        IEndDragHandler // interface to implement.
        where T : ExpanderBase<X>
        where X : UnityEngine.UI.Selectable
    {
        [SerializeField]
        protected T m_ButtonTarget;
        public T ButtonTarget
        {
            get { return m_ButtonTarget; }
        }
        /// <summary>
        /// Passed as the index in every ButtonEventData this component raises.
        /// </summary>
        public int ButtonIndex = 0;

        /// <summary>
        /// Must carry a RectTransform and a CanvasGroup, since both are fetched with GetComponent
        /// during the drag.
        /// </summary>
        [SerializeField]
        protected GameObject m_dragTarget;   // 物體拖曳目標
        /// <summary>
        /// Anchored position captured at begin drag and restored at end drag when retrunPos is
        /// true.
        /// </summary>
        protected Vector2 m_startPos;
        protected Vector2 m_ancPos;
        /// <summary>
        /// World-space offset from the target to the press point; for example, a press at (300,200)
        /// on a target at (280,190) gives (20,10).
        /// </summary>
        protected Vector2 m_pointer; // record offset position
        public GameObject dragTarget
        {
            get { return m_dragTarget; }
            set { m_dragTarget = value; }
        }

        public enum LockType
        {
            none,
            vertical,
            horizontal,
        }
        [SerializeField]
        protected LockType m_dragLockType = LockType.none;

        /// <summary>
        /// 拖曳鎖定方向
        /// </summary>
        public LockType dragLockType
        {
            get { return m_dragLockType; }
            set { m_dragLockType = value; }
        }


        /// <summary>
        /// 按下按鈕觸發函式
        /// </summary>
        [SerializeField]
        protected ExpanderButtonEvent m_OnBeginDrag = new ExpanderButtonEvent();
        public void AddBeginDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnBeginDrag.AddListener(ev);
        }
        public void RemoveBeginDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnBeginDrag.RemoveListener(ev);
        }
        public void SetBeginDrag(ExpanderButtonEvent ev)
        {
            m_OnBeginDrag = ev;
        }
        /// <summary>
        /// 按下按鈕吐丟放中函式
        /// </summary>
        [SerializeField]
        protected ExpanderButtonEvent m_OnDrag = new ExpanderButtonEvent();
        public void AddDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnDrag.AddListener(ev);
        }
        public void RemoveDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnDrag.RemoveListener(ev);
        }
        public void SetDrag(ExpanderButtonEvent ev)
        {
            m_OnDrag = ev;
        }
        /// <summary>
        /// 按下按鈕吐丟放結束後函式
        /// </summary>
        [SerializeField]
        protected ExpanderButtonEvent m_OnEndDrag = new ExpanderButtonEvent();
        public void AddEndDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnEndDrag.AddListener(ev);
        }
        public void RemoveEndDrag(UnityEngine.Events.UnityAction<ButtonEventData> ev)
        {
            m_OnEndDrag.RemoveListener(ev);
        }
        public void SetEndDrag(ExpanderButtonEvent ev)
        {
            m_OnEndDrag = ev;
        }

        /// <summary>
        /// 使否啟用拖曳效果
        /// </summary>
        [SerializeField]
        protected bool m_enableDrag = false;

        /// <summary>
        /// 拖拉派發層級
        /// </summary>
        public static string DrugPlane;
        /// <summary>
        /// Parent saved at begin drag so end drag can take the target back out of the plane found
        /// through the static DrugPlane name, which all instances share.
        /// </summary>
        protected Transform m_DrugPlaneBack = null;
        /// <summary>
        /// 使否啟用拖曳效果
        /// </summary>
        public bool enableDrag
        {
            get { return m_enableDrag; }
            set { m_enableDrag = value; }
        }
        /// <summary>
        /// When false, end drag sets anchoredPosition to zero instead of the saved start position.
        /// </summary>
        [SerializeField]
        private bool m_retrunPos = true;
        public bool retrunPos
        {
            get { return m_retrunPos; }
            set { m_retrunPos = value; }
        }
        /// <summary>
        /// When true, drag puts the target's position on the pointer itself and ignores m_pointer.
        /// </summary>
        [SerializeField]
        private bool m_CenterPos = false;
        public bool centerPos
        {
            get { return m_CenterPos; }
            set { m_CenterPos = value; }
        }
        public void OnBeginDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            // The Selectable inside ButtonTarget must be active and interactable; enableDrag
            // defaults to false, so dragging must be turned on first.
            if (!ButtonTarget.ButtonTarget.IsActive() || !ButtonTarget.ButtonTarget.IsInteractable())
                return;

            if (!enableDrag)
                return;

            if (!m_dragTarget.activeSelf)
                return;

            // OnDrag and OnEndDrag do their main work only while this static field is non-null.
            ExpanderEventBase.selectTarget = this.gameObject;
            m_startPos = m_dragTarget.GetComponent<RectTransform>().anchoredPosition;
            m_pointer.x = eventData.pressPosition.x - m_dragTarget.transform.position.x;
            m_pointer.y = eventData.pressPosition.y - m_dragTarget.transform.position.y;

            // With raycasts off, pointer raycasts pass through the dragged target, so
            // pointerCurrentRaycast in OnDrag and OnEndDrag reports what lies underneath it.
            m_dragTarget.GetComponent<CanvasGroup>().blocksRaycasts = false;  // 拖曳中不會有射線碰撞
            Debug.Log("OnBeginDrag(" + m_dragTarget + ":" + m_pointer.x + "x" + m_pointer.y);
            {
                // 拖拉派發層級
                m_DrugPlaneBack = m_dragTarget.transform.parent;
                // If an object named DrugPlane exists, the target moves under it and keeps its
                // world position; otherwise it stays under its own parent.
                GameObject dp = GameObject.Find(DrugPlane);
                if (dp != null)
                    m_dragTarget.transform.SetParent(dp.transform);
                else
                    m_dragTarget.transform.SetSiblingIndex(99);//保持在最上層
            }
            m_OnBeginDrag.Invoke(new ButtonEventData(
                this.gameObject,
                null,
                eventData,
                ButtonIndex,
                null
                ));
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (!ButtonTarget.IsActive() || !ButtonTarget.ButtonTarget.IsInteractable())
                return;

            if (!enableDrag)
                return;

            // Skipped when no begin drag set selectTarget, but raycast blocking and selection are
            // still reset below.
            if (ExpanderEventBase.selectTarget != null)
            {
                UnityEngine.GameObject dropGo = eventData.pointerCurrentRaycast.gameObject;
                Debug.Log("OnEndDrag= " + ExpanderEventBase.selectTarget + ":" + eventData.position.x + "," + eventData.position.y + "->" + dropGo);

                {
                    // Stored on the shared static and passed as the event's second argument. The
                    // parent restore that follows runs whenever DrugPlane is non-empty; if Find
                    // failed at begin drag, m_DrugPlaneBack is simply the original parent.
                    ExpanderEventBase.selectTargetDrop = dropGo;


                    // 拖拉派發層級
                    if (!string.IsNullOrEmpty(DrugPlane))
                        m_dragTarget.transform.SetParent(m_DrugPlaneBack);

                    // Listeners run after the parent is restored but before the anchored position
                    // is reset, so they see the target at its drop point.
                    m_OnEndDrag.Invoke(new ButtonEventData(
                        ExpanderEventBase.selectTarget,
                        ExpanderEventBase.selectTargetDrop,
                        eventData,
                        ButtonIndex,
                        null
                        ));

                    // anchoredPosition is relative to the restored parent, so the saved start
                    // value puts the target back where it began.
                    if (retrunPos)
                        m_dragTarget.GetComponent<RectTransform>().anchoredPosition = m_startPos;
                    else
                        m_dragTarget.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
                }

                // Cleared so that drag events arriving without a new begin drag do nothing.
                ExpanderEventBase.selectTarget = null;
            }

            // Turned back on in every path past the guards, so the target can receive raycasts
            // again.
            m_dragTarget.GetComponent<CanvasGroup>().blocksRaycasts = true;
            if (EventSystem.current != null)
            {
                // Clears the UI selection and the button image's override sprite once the drop
                // ends.
                EventSystem.current.SetSelectedGameObject(null);
                ButtonTarget.ButtonTarget.image.overrideSprite = null;
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
                return;

            if (!ButtonTarget.IsActive() || !ButtonTarget.ButtonTarget.IsInteractable())
                return;

            if (!enableDrag)
                return;

            if (ExpanderEventBase.selectTarget != null)
            {
                // x and y start from the current world position, so a locked axis keeps its value.
                float x, y;
                x = m_dragTarget.transform.position.x;
                y = m_dragTarget.transform.position.y;

                switch (dragLockType)
                {
                    case LockType.none:
                        if (m_CenterPos)
                        {
                            x = eventData.position.x;
                            y = eventData.position.y;
                        }
                        else
                        {
                            x = eventData.position.x - m_pointer.x;
                            y = eventData.position.y - m_pointer.y;
                        }
                        break;
                    case LockType.vertical:
                        if (m_CenterPos)
                        {
                            y = eventData.position.y;
                        }
                        else
                        {
                            y = eventData.position.y - m_pointer.y;
                        }
                        break;
                    case LockType.horizontal:
                        if (m_CenterPos)
                        {
                            x = eventData.position.x;
                        }
                        else
                        {
                            x = eventData.position.x - m_pointer.x;
                        }
                        break;
                }
                // Clamps the world position to 0..1280 on x and 0..720 on y; for example, pointer
                // x 1300 with offset 10 gives 1290, which becomes 1280.
                if (x < 0)
                    x = 0;
                if (x > 1280)
                    x = 1280;
                if (y < 0)
                    y = 0;
                if (y > 720)
                    y = 720;

                m_dragTarget.transform.position = new Vector2(x, y);

                // Because the target ignores raycasts, this is the object under the pointer,
                // passed to drag listeners as the second argument.
                UnityEngine.GameObject dropGo = eventData.pointerCurrentRaycast.gameObject;
                m_OnDrag.Invoke(new ButtonEventData(this.gameObject,
                    dropGo,
                    eventData,
                    ButtonIndex,
                    null));
            }
        }
        /// <summary>
        /// 丟到的物件比對
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="tar"></param>
        public static GameObject GetDropGameObject(List<GameObject> obj, GameObject tar)
        {
            // Returns the first list element equal to tar, or null when nothing matches.
            return obj.FirstOrDefault(a => a.Equals(tar));
        }
        /// <summary>
        /// 丟到的物件比對
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="tar"></param>
        public static GameObject GetDropGameObject(GameObject[] obj, GameObject tar)
        {
            // Copies the array into a list and uses the list overload.
            return GetDropGameObject(new List<GameObject>(obj), tar);
        }
        /// <summary>
        /// 丟到的物件比對
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="tar"></param>
        public static GameObject GetDropGameObject(GameObject obj, GameObject tar)
        {
            if (!obj.Equals(tar))
                return null;

            return obj;
        }

        /// <summary>
        /// 丟到的物件比對
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="ev"></param>
        public static GameObject GetDropGameObject(List<GameObject> obj, ButtonEventData ev)
        {
            // Compares against the drop object stored in the event data, that is, the second
            // argument given when the event was raised.
            return obj.FirstOrDefault(a => a.Equals(ev.selectTargetDrop));
        }
        /// <summary>
        /// 丟到的物件比對
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="ev"></param>
        public static GameObject GetDropGameObject(GameObject obj, ButtonEventData ev)
        {
            if (!obj.Equals(ev.selectTargetDrop))
                return null;

            return obj;
        }
    }
}
