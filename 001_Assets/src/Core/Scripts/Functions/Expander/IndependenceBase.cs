/*
 * Turns pointer, submit, select and deselect events on a UI object into ExpanderButtonEvent calls
 * that carry a ButtonEventData. Each handler first checks the global enabledEvent switch and its
 * own enable flag, then plays the matching sound through SoundManager5 if both a clip and a
 * manager instance exist, and then invokes its event. OnPointerClick decides between the
 * middle-click, double-click, tap and plain-click events. OnSubmit either fires its own event or
 * replays a left click through OnPointerClick. OnSelect and OnDeselect also write the static
 * selection fields inherited from ExpanderEventBase, and the m_DrugLock flag changes their
 * behavior while mouse buttons are held.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;
using TMPro;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
    public class IndependenceBase : ExpanderEventBase,
    IPointerClickHandler,
    IPointerEnterHandler,
    IPointerExitHandler,
    ISubmitHandler,
    ICallButtonEvent
    {

        /// <summary>
        /// OnPointerClick chooses which of these four events fires for a given click.
        /// </summary>
        [SerializeField]
        protected ExpanderButtonEvent m_OnClick;
        [SerializeField]
        protected ExpanderButtonEvent m_OnMiddleClick;
        [SerializeField]
        protected ExpanderButtonEvent m_OnDoubleClick;
        [SerializeField]
        protected ExpanderButtonEvent m_OnTaping;

        [SerializeField]
        protected ExpanderButtonEvent m_OnEnter;
        [SerializeField]
        protected ExpanderButtonEvent m_OnExit;
        [SerializeField]
        protected ExpanderButtonEvent m_OnSelect;
        [SerializeField]
        protected ExpanderButtonEvent m_OnDeselect;
        [SerializeField]
        protected ExpanderButtonEvent m_OnSubmit;

        [SerializeField]
        protected bool m_enabledEvent = true;
        /// <summary>
        /// Acts as a master switch that every handler checks. The setter also shows or hides
        /// m_EnableTarget to match the new value.
        /// </summary>
        public bool enabledEvent
        {
            get { return m_enabledEvent; }
            set
            {
                m_enabledEvent = value;
                if (m_EnableTarget != null)
                {
                    m_EnableTarget.SetActive(m_enabledEvent);
                }
            }
        }

        [SerializeField]
        protected ExpanderData _expanderData;

        [SerializeField]
        protected bool m_enableClick = true;
        [SerializeField]
        protected bool m_enableEnter = true;
        [SerializeField]
        protected bool m_enableExit = true;
        [SerializeField]
        protected bool m_enableSelect = true;
        [SerializeField]
        protected bool m_enableSubmit = true;

        /// <summary>
        /// When set, each accepted click calls SetLock(false) on CoreModalControl.Instance before
        /// the click sound plays.
        /// </summary>
        public bool ClickLock;// 効果音対策

        [SerializeField]
        protected bool m_DoubleTap;
        /// <summary>
        /// This field is static, so one remembered double-tap target is shared by every instance.
        /// </summary>
        public static GameObject m_DoubleTapTarget;

        protected int m_pointerId;
        public bool interactable;
        /// <summary>
        /// When set, selection changes made while mouse buttons are held skip the sound and the
        /// select or deselect events (see OnSelect and OnDeselect).
        /// </summary>
        [SerializeField]
        protected bool m_DrugLock;

        public ExpanderButtonEvent onClick
        {
            get { return m_OnClick; }
        }

        public void AddClick(UnityAction<ButtonEventData> ev)
        {
            m_OnClick.AddListener(ev);
        }
        /// <summary>
        /// RemoveAllListeners removes only listeners added at runtime, so listeners set in the
        /// inspector still run next to ev.
        /// </summary>
        public void SetClick(UnityAction<ButtonEventData> ev)
        {
            m_OnClick.RemoveAllListeners();
            m_OnClick.AddListener(ev);
        }

        /// <summary>
        /// Replaces the whole event object, including its inspector listeners, with the instance
        /// the caller passes in.
        /// </summary>
        public void SetClick(ExpanderButtonEvent ev)
        {
            m_OnClick = ev;
        }
        public void RemoveClick(UnityAction<ButtonEventData> ev)
        {
            m_OnClick.RemoveListener(ev);
        }
        public ExpanderButtonEvent GetClick()
        {
            return m_OnClick;
        }

        public void ResetClick()
        {
            m_OnClick.RemoveAllListeners();
        }

        public ExpanderButtonEvent OnEnterEvent
        {
            get { return m_OnEnter; }
        }

        public ExpanderButtonEvent OnExitEvent
        {
            get { return m_OnExit; }
        }

        public ExpanderButtonEvent OnSelectEvent
        {
            get { return m_OnSelect; }
        }

        public ExpanderButtonEvent OnDeselectEvent
        {
            get { return m_OnDeselect; }
        }

        public ExpanderButtonEvent OnSubmitEvent
        {
            get { return m_OnSubmit; }
        }

        /// <summary>
        /// Caches the first lookup. If no ExpanderData exists on the object, it returns null, and
        /// click handlers then pass an array holding one null element.
        /// </summary>
        public ExpanderData expanderData
        {
            get {
                return _expanderData = _expanderData != null ? _expanderData : GetComponent<ExpanderData>();
            }
        }

        /// <summary>
        /// The setter also recolors the label and icon through SetLabel: white when enabled and
        /// m_LabelColor when disabled.
        /// </summary>
        public bool enableClick
        {
            get { return m_enableClick; }
            set {
                m_enableClick = value;
                SetLabel(m_enableClick);
            }
        }
        public bool enableEnter
        {
            get { return m_enableEnter; }
            set { m_enableEnter = value; }
        }
        public bool enableExit
        {
            get { return m_enableExit; }
            set { m_enableExit = value; }
        }
        public bool enableSelect
        {
            get { return m_enableSelect; }
            set { m_enableSelect = value; }
        }
        public bool enableSubmit
        {
            get { return m_enableSubmit; }
            set { m_enableSubmit = value; }
        }
        /// <summary>
        /// True when the component is not active, which makes the handlers that check it return at
        /// once.
        /// </summary>
        bool IsActiveButton
        {
            get
            {
                return !IsActive();
            }
        }

        public virtual void ResetControlComponents()
        {
        }

        /// <summary>
        /// Fills only references that are still null. It takes the first Text and the first
        /// TextMeshProUGUI found on this object or its children, and the direct children named
        /// "Icon" and "Check".
        /// </summary>
        public virtual void SetControlComponents()
        {
	        if(m_LabelTarget==null){
	    	    m_LabelTarget = transform.GetComponentInChildren<Text>();
	        }
            if(m_MLabelTarget==null){
                m_MLabelTarget = transform.GetComponentInChildren<TextMeshProUGUI>();
            }
            if(m_IconTarget==null){
                Transform f= transform.Find("Icon");
                if(f!=null)
                    m_IconTarget = f.GetComponent<Image>();
            }
            if(m_CheckTarget==null){
                Transform f= transform.Find("Check");
                if(f!=null)
                    m_CheckTarget = f.gameObject;
            }
        }

        protected override void Awake()
        {
            base.Awake();
        }

        void Update()
        {
        }

        /// <summary>
        /// Checks run in a fixed order: drags, the double-tap first tap, right clicks without
        /// touch, middle clicks without persistent listeners, then the enable flags. Only after all
        /// of these pass do the lock, the sound and the event dispatch run.
        /// </summary>
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.dragging)
            {
                return;
            }

            // With exactly one touch, a tap on an object other than the remembered target only
            // records it and selects it. A second tap on the same object then goes on to the
            // normal click dispatch.
            if (m_DoubleTap)
            {
                if (Input.touchCount == 1)
                {
                    if (m_DoubleTapTarget == null || m_DoubleTapTarget != gameObject)
                    {
                        m_DoubleTapTarget = gameObject;
                        OnSelect(eventData);
                        return;
                    }
                }
            }

            // Right mouse clicks are dropped only when no touches are active.
            if (Input.touchCount == 0)
            {
                if (eventData.button == PointerEventData.InputButton.Right)
                {
                    return;
                }
            }

            // Middle clicks go on only when m_OnMiddleClick has listeners set in the inspector.
            if (m_OnMiddleClick.GetPersistentEventCount() == 0)
            {
                if (eventData.button == PointerEventData.InputButton.Middle)
                {
                    return;
                }
            }

            if (IsActiveButton || !m_enableClick || !enabledEvent) { return; }

            // 効果音対策
            if (ClickLock)
                CoreModalControl.Instance.SetLock(false);

            if (ClickSound != null && SoundManager.SoundManager5.Instance != null)
            {
                SoundManager.SoundManager5.Instance.PlaySystem(ClickSound);
            }

            // Middle click goes first, then clickCount 2 for a double click. Next is a tap, but
            // only when m_OnTaping has inspector listeners and the touch count equals
            // m_touchCount, which is 1 by default. Anything else fires m_OnClick.
            if (eventData.button == PointerEventData.InputButton.Middle)
            {//中
                m_OnMiddleClick.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
            }
            else
            if (eventData.clickCount == 2)
            {//ダブルクリック
                m_OnDoubleClick.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
            }
            else
            if (m_OnTaping.GetPersistentEventCount() > 0 && Input.touchCount == m_touchCount)
            {
                m_OnTaping.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
            }
            else
            {
                m_OnClick.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
            }
        }

        /// <summary>
        /// The synthetic event has a left button, no drag and clickCount 0. If it falls back to
        /// OnPointerClick with no touches active, it reaches m_OnClick unless m_touchCount is 0 and
        /// m_OnTaping has inspector listeners.
        /// </summary>
        public void OnSubmit(BaseEventData eventData)
        {
            if (!enabledEvent || !m_enableSubmit) { return; }
            PointerEventData p = new PointerEventData(EventSystem.current);
            p.button = PointerEventData.InputButton.Left;
            // IsEvent counts only inspector listeners, so a submit event that has only runtime
            // listeners is skipped and the fallback click runs instead.
            if (m_OnSubmit.IsEvent)
            {
                m_OnSubmit.Invoke(new ButtonEventData(gameObject, null, p, buttonIndex));
            }
            else
            {
                OnPointerClick(p);
            }
        }

        /// <summary>
        /// Recolors only the legacy Text label and the icon, and leaves m_MLabelTarget unchanged.
        /// </summary>
        public void SetLabel(bool b)
        {
            if (m_LabelTarget != null)
            {
                if (b)
                {
                    m_LabelTarget.color = Color.white;
                }
                else
                {
                    m_LabelTarget.color = m_LabelColor;
                }
            }
            if (m_IconTarget != null)
            {
                if (b)
                {
                    m_IconTarget.color = Color.white;
                }
                else
                {
                    m_IconTarget.color = m_LabelColor;
                }
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData)
        {
            // This selection happens before the enable checks, so a disabled button can still
            // become the EventSystem's selected object, which also runs its OnSelect.
            if (!m_SingleMode)
                EventSystem.current.SetSelectedGameObject(gameObject);
 
            if (IsActiveButton || !m_enableEnter || !enabledEvent) { return; }

            if (EnterSound != null && SoundManager.SoundManager5.Instance != null)
            {
                SoundManager.SoundManager5.Instance.PlaySystem(EnterSound);
            }
            if (m_OnEnter.IsEvent)
            {
                m_OnEnter.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
            }
        }

        /// <summary>
        /// Unlike enter, exit does not change the EventSystem selection.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (IsActiveButton || !m_enableExit || !enabledEvent) { return; }

            if (ExitSound != null && SoundManager.SoundManager5.Instance != null)
            {
                SoundManager.SoundManager5.Instance.PlaySystem(ExitSound);
            }
            if (m_OnExit.IsEvent)
            {
                m_OnExit.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
            }
        }

        /// <summary>
        /// Clears overrideSprite on every Image on tr and its children, so each one shows its
        /// regular sprite again.
        /// </summary>
        public static void buttonAllOverride(Transform tr)
        {
            Image[] ia = tr.GetComponentsInChildren<Image>();
            foreach (var t in ia)
            {
                t.overrideSprite = null;
            }
        }

        [SerializeField]
        protected bool m_longtap;
        protected float m_longtapCount = 1;
        /// <summary>
        /// The exact touch count that routes a click to m_OnTaping.
        /// </summary>
        [SerializeField]
        protected int m_touchCount = 1;

        /// <summary>
        /// The selection fields are written after m_OnSelect runs, so listeners still read the
        /// previous selectTarget.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
            if (m_DrugLock)
            {
                // While the left or middle mouse button is held, only the static selection fields
                // are updated, and this return skips the enable checks, the sound and m_OnSelect.
                if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
                {
                    selectTarget = gameObject;
                    if (!Defocus)
                    {
                        if (gameObject.activeSelf)
                            backupSelectTarget = gameObject;
                    }
                    return;
                }
            }

            if (!enabledEvent || !m_enableSelect) { return; }

            if (SelectSound != null && SoundManager.SoundManager5.Instance != null)
            {
                SoundManager.SoundManager5.Instance.PlaySystem(SelectSound);
            }

            m_OnSelect.Invoke(new ButtonEventData(gameObject, null, new PointerEventData(EventSystem.current), buttonIndex));
            selectTarget = gameObject;
            if (!Defocus)
            {
                if (gameObject.activeSelf)
                    backupSelectTarget = gameObject;
	        }
        }

        /// <summary>
        /// Only a held left button suppresses deselect, while select is also suppressed by the
        /// middle button. Deselect does not check enabledEvent or m_enableSelect.
        /// </summary>
        public virtual void OnDeselect(BaseEventData eventData)
        {
            if (m_DrugLock)
            {
                if (Input.GetMouseButton(0))
                {
                    return;
                }
            }
            m_OnDeselect.Invoke(new ButtonEventData(gameObject, null, new PointerEventData(EventSystem.current), buttonIndex));
        }

        /// <summary>
        /// Calls the same CoreModalControl method as ExecuteClick.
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
