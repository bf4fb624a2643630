/*
 * Gives a GameObject with a BoxCollider the same click, hover, select and submit events as the UI
 * version, so 3D objects hit by pointer raycasts can fire ExpanderButtonEvents. Turning events or
 * interactable off toggles the collider itself, so raycasts stop reaching the object instead of
 * only having its callbacks gated. The handlers check enabledEvent and the per-event flags, then
 * invoke with null ExpanderData, and play no sounds. Select state lives in static fields shared by
 * every ExpanderBase3D, so selecting one object changes what selectTarget and backupSelectTarget
 * report for all of them.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using DG.Tweening;

namespace CoreSystem.Expander
{
    /// <summary>
    /// 汎用キーイベント//
    /// </summary>
    public class ExpanderBase3D : MonoBehaviour,
            IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, ISubmitHandler, ISelectHandler, IDeselectHandler,
            ICallButtonEvent
    {
        /// <summary>
        /// Static, so it holds the last object selected through any ExpanderBase3D, not just this
        /// one.
        /// </summary>
        public static GameObject selectTarget;
        public static GameObject selectTargetDrop;
        /// <summary>
        /// Updated alongside selectTarget only when Defocus is off and the object is active.
        /// </summary>
        public static GameObject backupSelectTarget;
        public int buttonIndex;

        /// <summary>
        /// Serves as both the hit area and the on/off switch: enabledEvent, ButtonEnabled and
        /// interactable all write its enabled flag. SetControlComponents fills it from this
        /// GameObject when empty.
        /// </summary>
        [SerializeField]
        private BoxCollider m_ButtonTarget;

        [SerializeField]
        private bool Defocus = false;

        [SerializeField]
        private ExpanderButtonEvent m_OnClick;
        [SerializeField]
        private ExpanderButtonEvent m_OnMiddleClick;
        [SerializeField]
        private ExpanderButtonEvent m_OnTaping;
        [SerializeField]
        private ExpanderButtonEvent m_OnEnter;
        [SerializeField]
        private ExpanderButtonEvent m_OnExit;
        [SerializeField]
        private ExpanderButtonEvent m_OnSelect;
        [SerializeField]
        private ExpanderButtonEvent m_OnDeselect;
        [SerializeField]
        private ExpanderButtonEvent m_OnSubmit;

        public BoxCollider ButtonTarget { get { return m_ButtonTarget; } }    //汎用ボタン取得//
        [SerializeField]
        private bool m_SingleMode = true;

        [SerializeField]
        private bool m_enabledEvent = true;
        /// <summary>
        /// Disabling also turns off the collider when one is set, so raycasts stop reaching the
        /// object. Enabling turns it back on, even if interactable had switched it off separately.
        /// </summary>
        public bool enabledEvent
        {
            get
            {
                return m_enabledEvent;
            }
            set
            {
                m_enabledEvent = value;
                if (m_ButtonTarget != null)
                {
                    m_ButtonTarget.enabled = m_enabledEvent;
                }
            }
        }

        public bool ClickLock = false;
        /// <summary>
        /// Unlike the UI version, the serialized enable flags have no initializer and start false.
        /// A freshly added component therefore ignores clicks, enters, exits and selects until the
        /// flags are set in the inspector or through ResetControlComponents or the properties.
        /// </summary>
        [SerializeField]
        private bool m_enableClick;
        public void AddClick(UnityAction<ButtonEventData> ev) { m_OnClick.AddListener(ev); }
        public void SetClick(UnityAction<ButtonEventData> ev) { m_OnClick.RemoveAllListeners(); m_OnClick.AddListener(ev); }
        public void SetClick(ExpanderButtonEvent ev) { m_OnClick = ev; }
        public void RemoveClick(UnityAction<ButtonEventData> ev) { m_OnClick.RemoveListener(ev); }
        public ExpanderButtonEvent GetClick() { return m_OnClick; }
        /// <summary>
        /// Replacing the event object removes persistent inspector listeners as well as runtime
        /// ones, unlike RemoveAllListeners.
        /// </summary>
        public void ResetClick() { m_OnClick = new ExpanderButtonEvent(); }
        public void AddEnter(UnityAction<ButtonEventData> ev) { m_OnEnter.AddListener(ev); }
        public void RemoveEnter(UnityAction<ButtonEventData> ev) { m_OnEnter.RemoveListener(ev); }
        public void SetEnter(ExpanderButtonEvent ev) { m_OnEnter = ev; }
        public void ResetEnter() { m_OnEnter = new ExpanderButtonEvent(); }
        public void AddExit(UnityAction<ButtonEventData> ev) { m_OnExit.AddListener(ev); }
        public void RemoveExit(UnityAction<ButtonEventData> ev) { m_OnExit.RemoveListener(ev); }
        public void SetExit(ExpanderButtonEvent ev) { m_OnExit = ev; }
        public void ResetExit() { m_OnExit = new ExpanderButtonEvent(); }
        public void AddOnSelect(UnityAction<ButtonEventData> ev) { m_OnSelect.AddListener(ev); }
        /// <summary>
        /// Clears only runtime listeners before adding ev. Persistent listeners stay attached.
        /// SetOnSubmit behaves the same way.
        /// </summary>
        public void SetOnSelect(UnityAction<ButtonEventData> ev) { m_OnSelect.RemoveAllListeners(); m_OnSelect.AddListener(ev); }
        public void SetOnSelect(ExpanderButtonEvent ev) { m_OnSelect = ev; }
        public void RemoveOnSelect(UnityAction<ButtonEventData> ev) { m_OnSelect.RemoveListener(ev); }
        public void ResetSelect() { m_OnSelect = new ExpanderButtonEvent(); }
        public ExpanderButtonEvent GetOnSelect() { return m_OnSelect; }
        public void AddOnSubmit(UnityAction<ButtonEventData> ev) { m_OnSubmit.AddListener(ev); }
        public void SetOnSubmit(UnityAction<ButtonEventData> ev) { m_OnSubmit.RemoveAllListeners(); m_OnSubmit.AddListener(ev); }
        public void SetOnSubmit(ExpanderButtonEvent ev) { m_OnSubmit = ev; }
        public void RemoveOnSubmit(UnityAction<ButtonEventData> ev) { m_OnSubmit.RemoveListener(ev); }
        public ExpanderButtonEvent GetOnSubmit() { return m_OnSubmit; }

        [SerializeField]
        private bool m_enableEnter;
        public bool enableClick
        {
            get
            {
                return m_enableClick;
            }
            set
            {
                m_enableClick = value;
            }
        }
        public bool enableEnter
        {
            get
            {
                return m_enableEnter;
            }
            set
            {
                m_enableEnter = value;
            }
        }
        [SerializeField]
        private bool m_enableExit;
        public bool enableExit
        {
            get
            {
                return m_enableExit;
            }
            set
            {
                m_enableExit = value;
            }
        }

        [SerializeField]
        private bool m_enableSelect;
        public bool enableSelect
        {
            get
            {
                return m_enableSelect;
            }
            set
            {
                m_enableSelect = value;
            }
        }

        [SerializeField]
        private bool m_enableSubmit;
        public bool enableSubmit
        {
            get
            {
                return m_enableSubmit;
            }
            set
            {
                m_enableSubmit = value;
            }
        }

        //汎用ボタン
        public bool ButtonEnabled
        {
            get
            {
                return this.enabled;
            }
            set
            {
                this.enabled = value;
                m_ButtonTarget.enabled = this.enabled;

            }
        }

        /// <summary>
        /// Reads and writes the same collider flag as enabledEvent and ButtonEnabled, so setting
        /// any one of them overrides the others.
        /// </summary>
        public bool interactable
        {
            get
            {
                return m_ButtonTarget.enabled;
            }
            set
            {
                m_ButtonTarget.enabled = value;
            }
        }

        private float m_longtapCount = 1;
        [SerializeField]
        private int m_touchCount = 1;
        /// <summary>
        /// Static, so there is one double-tap target shared across all ExpanderBase3D instances.
        /// </summary>
        public static GameObject m_DoubleTapTarget;
        [SerializeField]
        private bool m_DoubleTap;
        private int m_pointerId;
        [SerializeField] private bool m_DrugLock;
        [SerializeField] private bool m_longtap;

        #region init



        /// <summary>
        /// Restores click handling and leaves enter and exit off. Select and submit flags are not
        /// touched.
        /// </summary>
        public virtual void ResetControlComponents()
        {
            m_enableClick = true;
            m_enableEnter = false;
            m_enableExit = false;
        }
        public virtual void SetControlComponents()
        {
            if (m_ButtonTarget == null)
            {
                m_ButtonTarget = GetComponent<BoxCollider>();
            }
        }

        #endregion
        void Awake()
        {
        }

        void Start()
        {
        }

        void Update()
        {
        }


        //タップ、クリック時の処理をここに記述//
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // Clicks that end a drag are ignored.
            if (eventData.dragging == true) { return; }

            // With m_DoubleTap and one touch, the first tap on an object only records it and runs
            // OnSelect. A repeated tap on the same object goes on to the click handling below.
            if (m_DoubleTap && UnityEngine.Input.touchCount == 1)
            {
                if (m_DoubleTapTarget == null || m_DoubleTapTarget != gameObject)
                {
                    m_DoubleTapTarget = gameObject;
                    OnSelect(eventData);
                    return;
                }
            }
            if (UnityEngine.Input.touchCount == 0 && eventData.button == PointerEventData.InputButton.Right) { return; }
            if (m_OnMiddleClick.GetPersistentEventCount() == 0 && eventData.button == PointerEventData.InputButton.Middle) { return; }  // ミドルクリック
            // Unlike the UI version, there is no active or interactable check here, because a
            // disabled collider already stops the object being hit.
            if (m_enableClick == false || enabledEvent == false) { return; }

            if (ClickLock)
            {
                CoreModalControl.Instance.SetLock(false);
            }

            // The whole dispatch, including the middle and taping branches, runs only when
            // m_OnClick reports IsEvent. There is no double-click branch and no sound. Priority is
            // middle button, then taping when touchCount equals m_touchCount (default 1), then
            // plain click.
            if (m_OnClick.IsEvent == true)
            {
                if (eventData.button == PointerEventData.InputButton.Middle)  // ミドルクリック
                    m_OnMiddleClick.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, null));
                else if (m_OnTaping.GetPersistentEventCount() > 0 && UnityEngine.Input.touchCount == m_touchCount)
                    m_OnTaping.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, null));
                else
                m_OnClick.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, null));
            }
        }

        public void OnSubmit(BaseEventData eventData)
        {
            // Gated only on enabledEvent, and m_enableSubmit is not checked. Without a submit
            // event, a synthetic left click is routed through OnPointerClick and its gates.
            if (enabledEvent == false) { return; }
            PointerEventData data = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            if (m_OnSubmit.IsEvent == true)
            {
                m_OnSubmit.Invoke(new ButtonEventData(gameObject, null, data, buttonIndex, null));
            }
            else
            {
                OnPointerClick(data);
            }
        }

        //ポインタがボタンに入った時の処理をここに記述//
        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            // When m_SingleMode is false, hovering makes this the EventSystem selection before the
            // gates run, which triggers OnSelect here and OnDeselect on the previous selection.
            if (m_SingleMode == false) { UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gameObject); }
            if (m_enableEnter == false || enabledEvent == false) { return; }
            if (m_OnEnter.IsEvent == true)
                m_OnEnter.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, null));
        }
        //ポインタがボタンから離れた時の処理をここに記述//
        public void OnPointerExit(PointerEventData eventData)
        {
            if (m_enableExit == false || enabledEvent == false) { return; }
            if (m_OnExit.IsEvent == true)
                m_OnExit.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, null));
        }

        public virtual void OnSelect(BaseEventData eventData)
        {
            if (m_DrugLock)
            {
                // With m_DrugLock and the left or middle button held, selection is recorded
                // without invoking m_OnSelect.
                if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
                {
                    selectTarget = this.gameObject;
                    if (!Defocus && this.gameObject.activeSelf == true) backupSelectTarget = this.gameObject;
                    return;
                }
            }

            // Gated on enabledEvent only, and m_enableSelect is not consulted. Listeners get a
            // fresh PointerEventData rather than the incoming data.
            if (enabledEvent == true)
            {
                m_OnSelect.Invoke(new ButtonEventData(this.gameObject, null, new PointerEventData(UnityEngine.EventSystems.EventSystem.current), buttonIndex));
                selectTarget = this.gameObject;
                if (!Defocus && this.gameObject.activeSelf == true) backupSelectTarget = this.gameObject;
            }
        }
        /// <summary>
        /// Fires regardless of enabledEvent. With m_DrugLock, it is skipped only while the left
        /// button is held.
        /// </summary>
        public virtual void OnDeselect(BaseEventData eventData)
        {
            if (m_DrugLock)
            {
                if (Input.GetMouseButton(0)) return;
            }

            m_OnDeselect.Invoke(new ButtonEventData(this.gameObject, null, new PointerEventData(UnityEngine.EventSystems.EventSystem.current), buttonIndex));
        }

        /// <summary>
        /// Same call as ExecuteClick.
        /// </summary>
        public void TriggerEvent()
        {
            CoreModalControl.ExecuteEventClick(gameObject);
        }
        public void ExecuteClick()
        {
            CoreModalControl.ExecuteEventClick(gameObject);
        }
        public void ExecuteEnter()
        {
            CoreModalControl.ExecuteEventEnter(gameObject);
        }
        public void ExecuteSelect()
        {
            CoreModalControl.ExecuteEventSelect(gameObject);
        }
        public void EventSubmit()
        {
            CoreModalControl.ExecuteEventSubmit(gameObject);
        }
    }
}
