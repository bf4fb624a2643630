/*
 * Turns Unity EventSystem click, hover, select and submit callbacks on a UI Selectable of type T
 * into ExpanderButtonEvent invocations. Each invocation carries a ButtonEventData built from this
 * GameObject, buttonIndex, the pointer data and, for pointer events, a one-element array holding
 * the sibling ExpanderData. Pointer and submit handlers first check enabledEvent, the per-event
 * enable flag and whether the target Selectable is active and interactable, then play the matching
 * system sound, then invoke. OnSubmit and the Execute helpers lead back into these same handlers,
 * so keyboard or scripted activation passes the same gates. The static m_DoubleTapTarget is shared
 * by every instance with the same T, so a tap on one button changes how the next tap on another is
 * handled.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

using TMPro;
using DG.Tweening;

namespace CoreSystem.Expander
{
    /// <summary>
    /// 汎用ボタンイベント//
    /// </summary>
    public class ExpanderBase<T> : ExpanderEventBase,
            IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, ISubmitHandler, ISelectHandler, IDeselectHandler,
            ICallButtonEvent where T : Selectable
    {

        /// <summary>
        /// Filled from GetComponent&lt;T&gt; by SetControlComponents when left empty.
        /// ButtonEnabled, interactable, the SetButton* methods and every pointer handler
        /// dereference it without a null check, so it must be assigned before any of them run.
        /// </summary>
        [SerializeField]
        protected T m_ButtonTarget;
        [SerializeField]
        protected ExpanderButtonEvent m_OnClick;
        /// <summary>
        /// Middle clicks are dispatched only when this event has inspector-assigned (persistent)
        /// listeners, because OnPointerClick checks GetPersistentEventCount. Listeners added at
        /// runtime with AddListener do not count.
        /// </summary>
        [SerializeField]
        protected ExpanderButtonEvent m_OnMiddleClick;
        [SerializeField]
        protected ExpanderButtonEvent m_OnDoubleClick;
        /// <summary>
        /// Used instead of m_OnClick only when it has persistent listeners and the current touch
        /// count equals m_touchCount.
        /// </summary>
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
        protected ExpanderData _expanderData;

        public T ButtonTarget { get { return m_ButtonTarget; } }    //汎用ボタン取得//
        [SerializeField]
        protected bool m_enabledEvent = true;
        /// <summary>
        /// Master switch read by the click, enter, exit, select and submit handlers, but not by
        /// OnDeselect. The setter also shows or hides m_EnableTarget when one is assigned.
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
                if (m_EnableTarget != null)
                {
                    m_EnableTarget.SetActive(m_enabledEvent);
                }
            }
        }

        /// <summary>
        /// When true, a click that passes every gate calls CoreModalControl.Instance.SetLock(false)
        /// before the click sound and dispatch.
        /// </summary>
        public bool ClickLock = false;
        [SerializeField]
        protected bool m_enableClick = true;
        public ExpanderButtonEvent onClick { get { return m_OnClick; } }
        public void AddClick(UnityAction<ButtonEventData> ev) { m_OnClick.AddListener(ev); }
        /// <summary>
        /// RemoveAllListeners clears only runtime listeners, so inspector-assigned listeners on
        /// m_OnClick still fire next to the new one.
        /// </summary>
        public void SetClick(UnityAction<ButtonEventData> ev) { m_OnClick.RemoveAllListeners(); m_OnClick.AddListener(ev); }
        /// <summary>
        /// Replaces the whole event object, which drops its persistent listeners as well as its
        /// runtime ones.
        /// </summary>
        public void SetClick(ExpanderButtonEvent ev) { m_OnClick = ev; }
        public void RemoveClick(UnityAction<ButtonEventData> ev) { m_OnClick.RemoveListener(ev); }
        public ExpanderButtonEvent GetClick() { return m_OnClick; }
        /// <summary>
        /// Leaves persistent (inspector) listeners in place. Only listeners added through code are
        /// removed.
        /// </summary>
        public void ResetClick() { m_OnClick.RemoveAllListeners(); }

        public ExpanderButtonEvent OnEnterEvent { get { return m_OnEnter; } }
        public ExpanderButtonEvent OnExitEvent { get { return m_OnExit; } }
        public ExpanderButtonEvent OnSelectEvent { get { return m_OnSelect; } }
        public ExpanderButtonEvent OnDeselectEvent { get { return m_OnDeselect; } }
        public ExpanderButtonEvent OnSubmitEvent { get { return m_OnSubmit; } }
        public ExpanderData expanderData
        {
            get
            {
                // Caches the result of GetComponent on first access. If there is no ExpanderData,
                // the field stays null, every access repeats the lookup, and the payload arrays
                // contain a single null element.
                return _expanderData != null ? _expanderData : (_expanderData = GetComponent<ExpanderData>());
            }
        }
        [SerializeField]
        protected bool m_enableEnter = true;
        /// <summary>
        /// Besides gating OnPointerClick, the setter recolours the label and icon through SetLabel:
        /// white when enabled, m_LabelColor when disabled.
        /// </summary>
        public bool enableClick
        {
            get
            {
                return m_enableClick;
            }
            set
            {
                m_enableClick = value;
                SetLabel(m_enableClick);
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
        protected bool m_enableExit = true;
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
        protected bool m_enableSelect = true;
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
        protected bool m_enableSubmit = true;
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

        /// <summary>
        /// Toggles this component and the target Selectable together, keeping their enabled states
        /// in step.
        /// </summary>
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
        protected float m_longtapCount = 1;

        public bool interactable
        {
            get
            {
                return m_ButtonTarget.interactable;
            }
            set
            {
                m_ButtonTarget.interactable = value;
            }
        }

        /// <summary>
        /// True when the target is inactive or not interactable. The handlers return early on true,
        /// so clicks, enters and exits are ignored on a disabled or hidden button.
        /// </summary>
        private bool IsActiveButton
        {
            get
            {
                return !m_ButtonTarget.IsActive() || !m_ButtonTarget.IsInteractable();
            }
        }

        [SerializeField]
        protected int m_touchCount = 1;
        /// <summary>
        /// Static in a generic class, so there is one value per closed type.
        /// ExpanderBase&lt;Button&gt; and ExpanderBase&lt;Toggle&gt; track separate double-tap
        /// targets.
        /// </summary>
        public static GameObject m_DoubleTapTarget;
        [SerializeField]
        protected bool m_DoubleTap = false;

        protected int m_pointerId;

        [SerializeField] protected bool m_DrugLock;


        public virtual void ResetControlComponents()
        {

        }
        /// <summary>
        /// Fills only references that are still empty. Text and TextMeshProUGUI come from the first
        /// match in this object or its children. Icon and Check are looked up by exact name among
        /// direct children, and stay null when no such child exists.
        /// </summary>
        public virtual void SetControlComponents()
        {
            if (m_ButtonTarget == null)
            {
                m_ButtonTarget = GetComponent<T>();
            }
            if (m_LabelTarget == null)
            {
                m_LabelTarget = transform.GetComponentInChildren<UnityEngine.UI.Text>();
            }
            if (m_MLabelTarget == null)
            {
                m_MLabelTarget = transform.GetComponentInChildren<TMPro.TextMeshProUGUI>();
            }
            if (m_IconTarget == null)
            {
                var trf = transform.Find("Icon");
                if (trf != null)
                {
                    m_IconTarget = trf.GetComponent<Image>();
                }
            }
            if (m_CheckTarget == null)
            {
                var trf = transform.Find("Check");
                if (trf != null)
                {
                    m_CheckTarget = trf.gameObject;
                }
            }
        }

        [SerializeField] protected bool m_longtap;


        protected override void Awake()
        {
            base.Awake();
        }

        void Update()
        {
        }

        //タップ、クリック時の処理をここに記述//
        public virtual void OnPointerClick(PointerEventData eventData)
        {
            // A click that ends a drag is ignored, so scrolling through a list does not activate
            // the button under the finger.
            if (eventData.dragging == true) { return; }
            // With m_DoubleTap on and exactly one touch, the first tap on a button only records it
            // as m_DoubleTapTarget and runs OnSelect. A second tap on the same object falls
            // through to normal click handling, while a tap on another button moves the target
            // there.
            if (m_DoubleTap && Input.touchCount == 1)
            {
                if (m_DoubleTapTarget == null || m_DoubleTapTarget != gameObject)
                {
                    m_DoubleTapTarget = gameObject;
                    OnSelect(eventData);
                    return;
                }
            }
            // Right mouse clicks are ignored when no touches are active.
            if (Input.touchCount == 0 && eventData.button == PointerEventData.InputButton.Right) { return; }
            // Middle clicks are dropped here unless m_OnMiddleClick has persistent listeners, so
            // the later middle branch is reached only in that case.
            if (m_OnMiddleClick.GetPersistentEventCount() == 0 && eventData.button == PointerEventData.InputButton.Middle) { return; }	// ミドルクリック
            // Gate checks come after the double-tap step, so a disabled button can still become
            // m_DoubleTapTarget and receive OnSelect.
            if (IsActiveButton || m_enableClick == false || enabledEvent == false) { return; }

            if (ClickLock) {
                CoreModalControl.Instance.SetLock(false);
            }

            if (ClickSound != null && CoreSystem.SoundManager.SoundManager5.Instance != null) {
                CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(ClickSound);
            }

            // Only one event fires, chosen in this order: middle button, then clickCount 2, then
            // taping, then plain click. For example, a second quick left click has clickCount 2
            // and goes to m_OnDoubleClick, while a third has clickCount 3 and goes to taping or
            // m_OnClick.
            if (eventData.button == PointerEventData.InputButton.Middle)                                                      // ミドルクリック
                m_OnMiddleClick.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
            else if (eventData.clickCount == 2)
                m_OnDoubleClick.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
            else if (m_OnTaping.GetPersistentEventCount() > 0 && Input.touchCount == m_touchCount)
                m_OnTaping.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
            else
                m_OnClick.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));

        }

        public void OnSubmit(BaseEventData eventData)
        {
            // Unlike the pointer handlers, submit also honours m_enableSubmit.
            if (enabledEvent == false) { return; }
            if (m_enableSubmit == false) { return; }
            // Builds a left-button pointer event with default fields (not dragging, clickCount 0).
            // When it is routed into OnPointerClick, it skips the double-click branch and passes
            // all of that method's gates.
            PointerEventData data = new PointerEventData(UnityEngine.EventSystems.EventSystem.current);
            data.button = PointerEventData.InputButton.Left;
            // With IsEvent true, submit invokes m_OnSubmit with no ExpanderData array and skips
            // the click sound. Otherwise it is treated as a left click.
            if (m_OnSubmit.IsEvent == true)
            {
                m_OnSubmit.Invoke(new ButtonEventData(gameObject, null, data, buttonIndex, null));
            }
            else
            {
                OnPointerClick(data);
            }
        }

        /// <summary>
        /// Applies to the Text label and the Icon image only. Passing true resets both to white,
        /// and false tints them with m_LabelColor.
        /// </summary>
        public void SetLabel(bool b)
        {
            if (m_LabelTarget != null)
            {
                if (b == true)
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
                if (b == true)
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
            // When m_SingleMode is false, hovering moves EventSystem selection to this object
            // before any gate check. The EventSystem then sends OnDeselect to the previous
            // selection and OnSelect here, even if enter handling is disabled.
            if (m_SingleMode == false) { UnityEngine.EventSystems.EventSystem.current.SetSelectedGameObject(gameObject); }

            if (IsActiveButton || m_enableEnter == false || enabledEvent == false) { return; }

            if (EnterSound != null && CoreSystem.SoundManager.SoundManager5.Instance != null) {
                CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(EnterSound);
            }
            if (m_OnEnter.IsEvent == true)
                m_OnEnter.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
        }

        /// <summary>
        /// Mirrors OnPointerEnter: same gates and sound handling, but it does not change the
        /// EventSystem selection.
        /// </summary>
        public void OnPointerExit(PointerEventData eventData)
        {
            if (IsActiveButton || m_enableExit == false || enabledEvent == false) { return; }

            if (ExitSound != null && CoreSystem.SoundManager.SoundManager5.Instance != null) {
                CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(ExitSound);
            }

            if (m_OnExit.IsEvent == true)
                m_OnExit.Invoke(new ButtonEventData(gameObject, null, eventData, buttonIndex, new ExpanderData[] { expanderData }));
        }

        /// <summary>
        /// Clears overrideSprite on every active Image under tr, returning each to its base sprite
        /// after SetButtonState-style overrides.
        /// </summary>
        public static void buttonAllOverride(Transform tr)
        {
            var list = tr.GetComponentsInChildren<UnityEngine.UI.Image>();
            foreach (var im in list)
            {
                im.overrideSprite = null;
            }
        }
        public void SetButtonStateReset()
        {
            m_ButtonTarget.image.overrideSprite = null;
        }

        public void SetButtonDisable()
        {
            SetButtonDisable(SelectionState.Normal);
        }

        /// <summary>
        /// Applies the sprite for st first, then disables the Selectable component so it stops
        /// handling input.
        /// </summary>
        public void SetButtonDisable(SelectionState st)
        {

            SetButtonState(st);
            m_ButtonTarget.enabled = false;
        }
        public void SetButtonEnable()
        {
            SetButtonState(SelectionState.Normal);
            m_ButtonTarget.enabled = true;

        }

        /// <summary>
        /// Shows a state by writing the matching spriteState sprite into image.overrideSprite.
        /// Normal clears the override. Any other enum value leaves the image as it is. This
        /// requires the target to have an image.
        /// </summary>
        public void SetButtonState(SelectionState st)
        {

            switch (st)
            {
                case SelectionState.Normal:
                    m_ButtonTarget.image.overrideSprite = null;
                    break;

                case SelectionState.Highlighted:
                    m_ButtonTarget.image.overrideSprite = m_ButtonTarget.spriteState.highlightedSprite;
                    break;

                case SelectionState.Pressed:
                    m_ButtonTarget.image.overrideSprite = m_ButtonTarget.spriteState.pressedSprite;
                    break;

                case SelectionState.Disabled:
                    m_ButtonTarget.image.overrideSprite = m_ButtonTarget.spriteState.disabledSprite;
                    break;
                default:
                    return;
            }
        }


        /// <summary>
        /// While m_DrugLock is set and the left or middle mouse button is held, selection is
        /// recorded without sound or m_OnSelect. This lets dragging across buttons move the
        /// selection quietly.
        /// </summary>
        public virtual void OnSelect(BaseEventData eventData)
        {
            if (m_DrugLock)
            {
                if (Input.GetMouseButton(0) || Input.GetMouseButton(2))
                {
                    selectTarget = this.gameObject;
                    // backupSelectTarget is updated only for active objects when Defocus is off,
                    // so it keeps the last selectable object that is still visible.
                    if (!Defocus && this.gameObject.activeSelf == true) backupSelectTarget = this.gameObject;
                    return;
                }
            }

            if (enabledEvent == true && m_enableSelect == true)
            {
                if (SelectSound != null && CoreSystem.SoundManager.SoundManager5.Instance != null) {
                    CoreSystem.SoundManager.SoundManager5.Instance.PlaySystem(SelectSound);
                }

                // Passes a fresh PointerEventData rather than the incoming event data, and no
                // ExpanderData array, so select listeners cannot read pointer position or payload.
                m_OnSelect.Invoke(new ButtonEventData(this.gameObject, null, new PointerEventData(UnityEngine.EventSystems.EventSystem.current), buttonIndex));
                selectTarget = this.gameObject;
                if (!Defocus && this.gameObject.activeSelf == true) backupSelectTarget = this.gameObject;

            
            }
        }
        /// <summary>
        /// Fires regardless of enabledEvent and m_enableSelect. With m_DrugLock, it is suppressed
        /// only while the left button is held, which matches the OnSelect suppression for
        /// left-button drags.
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
        /// <summary>
        /// Writes straight to the targetGraphic colour, so the target must have a targetGraphic
        /// assigned.
        /// </summary>
        public void SetBaseColor(Color c)
        {
            m_ButtonTarget.targetGraphic.color = c;
        }
    }
}
