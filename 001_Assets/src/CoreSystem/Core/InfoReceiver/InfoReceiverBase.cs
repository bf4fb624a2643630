/*
 * Lets a UI element act as a selectable entry that feeds its ExpanderData payload to an
 * InfoHandlerBase. Hovering previews the data, and a left single click stores it as the handler's
 * stacked selection or clears it. Each frame the _check object is shown when this element's data
 * matches the stacked selection. The handler comes from the inspector or is looked up by name on
 * demand. Subclasses decide matching and extra click handling through CheckEqualsStack,
 * OnSetDataStack, OnClearStack and OnPointerClickData; the base versions match nothing and handle
 * nothing.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using CoreSystem.Expander;
namespace CoreSystem
{
    public class InfoReceiverBase : CoreMonoBehaviour, IPointerClickHandler, IEventSystemHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField]
        protected GameObject _enableTarget;


        [SerializeField]
        protected GameObject _check;
        Image _image;
        /// <summary>
        /// The Image on _check is fetched once and cached, and stays null while _check is
        /// unassigned.
        /// </summary>
        protected Image _checkImage
        {
            get
            {
                if (_check != null && _image == null)
                {
                    _image = _check.GetComponent<Image>();
                }
                return _image;
            }
        }
        [SerializeField]
        public bool Intaractalbe = true;

        [SerializeField]
        protected bool _playsound = true;
        [SerializeField]
        protected ExpanderData _ExpanderData = null;

        [SerializeField]
        protected InfoHandlerBase _infoHandlerBase;
        [SerializeField]
        protected string _infoHandlerBaseName;
        public bool NotClear = true;

        public bool LockStack = false;
        public object Data
        {
            get
            {
                if (_ExpanderData != null)
                {
                    return _ExpanderData.Data;
                }
                return null;
            }
        }

        /// <summary>
        /// Returns default(T) when there is no payload; a payload of another type makes the cast
        /// throw InvalidCastException.
        /// </summary>
        public T Get<T>()
        {
            T o = default(T);
            if (_ExpanderData != null && _ExpanderData.Data != null)
            {
                o = (T)_ExpanderData.Data;
            }
            return o;
        }

        /// <summary>
        /// While the reference is null, each access repeats GameObject.Find by name, so a handler
        /// that is not found is searched for again every frame through Update.
        /// </summary>
        protected InfoHandlerBase infoHandlerBase
        {
            get
            {
                if (_infoHandlerBase == null)
                {
                    var r = GameObject.Find(_infoHandlerBaseName);
                    if (r != null)
                    {
                        _infoHandlerBase = r.GetComponent<InfoHandlerBase>();
                    }
                }
                return _infoHandlerBase;
            }
        }

        void Awake()
        {
        }
        void Start()
        {
        }

        void Update()
        {
            UpdateCheck();
        }


        /// <summary>
        /// Needs _enableTarget assigned whenever a handler and _check exist. While the target is
        /// active, _check mirrors whether this element's payload matches the stack. When the target
        /// is hidden, a selection that belongs to this element is cleared and _check is switched
        /// off.
        /// </summary>
        public void UpdateCheck()
        {
            if (infoHandlerBase != null && _check != null)
            {
                if (_enableTarget.activeSelf)
                {
                    bool on = false;
                    if (_ExpanderData != null && !_ExpanderData.IsNull)
                    {
                        on = EqualsStack();
                    }

                    if (_check.gameObject.activeSelf != on)
                    {
                        _check.gameObject.SetActive(on);
                    }
                }
                else
                {
                    if (EqualsStack())
                    {
                        infoHandlerBase.ClearStack(true);
                    }
                    if (_check.gameObject.activeSelf)
                    {
                        _check.gameObject.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Matching goes to CheckEqualsStack, which is reached only when both the stacked data and
        /// this payload are non-null.
        /// </summary>
        public bool EqualsStack()
        {
            bool equal = false;
            object o = infoHandlerBase.GetStackData();
            if (o != null && Data != null)
            {
                equal = CheckEqualsStack(o, Data);
            }
            return equal;
        }

        public virtual bool CheckEqualsStack(object stack, object data)
        {
            return false;
        }

        /// <summary>
        /// Gives the subclass first say on a click; true means it has handled the stack, and the
        /// default set and clear logic is skipped.
        /// </summary>
        bool OnSetDataStackEvent()
        {
            bool s = false;
            object o = infoHandlerBase.GetStackData();
            if (o != null && Data != null)
            {
                s = OnSetDataStack(o, Data);
            }
            return s;
        }

        protected virtual bool OnSetDataStack(object stack, object data)
        {
            return false;
        }

        void OnClearStackEvent()
        {
            object o = infoHandlerBase.GetStackData();
            if (o != null && Data != null)
            {
                OnClearStack(o, Data);
            }
        }
        protected virtual void OnClearStack(object stack, object data)
        {
        }

        protected virtual void OnPointerClickData(PointerEventData ev)
        {
        }

        public virtual void OnPointerClick(PointerEventData ev)
        {
            if (infoHandlerBase != null && _ExpanderData != null && Intaractalbe)
            {
                if (ev.button == PointerEventData.InputButton.Left)
                {
                    if (ev.clickCount == 1)
                    {
                        // A click on the entry that is already selected deselects it, unless
                        // NotClear is false.
                        if (EqualsStack() && NotClear)
                        {
                            OnClearStackEvent();
                            infoHandlerBase.ClearStack();
                        }
                        else if (!OnSetDataStackEvent())
                        {
                            // An entry with an empty payload, clicked while something is stacked,
                            // acts as a clear-and-hide button, and LockStack blocks it.
                            if (_ExpanderData.IsNull && infoHandlerBase.IsStack)
                            {
                                if (!LockStack)
                                {
                                    if (_playsound)
                                    {
                                        soundResources.PlayTick2();
                                    }
                                    OnClearStackEvent();
                                    infoHandlerBase.ClearStack();
                                    infoHandlerBase.OnHide();
                                }

                            }
                            else if (!_ExpanderData.IsNull)
                            {
                                // The tick plays only when the handler's EqualsStack reports true
                                // for this payload, which is checked before the payload is stored.
                                if (_playsound && infoHandlerBase.EqualsStack(_ExpanderData.Data))
                                {
                                    soundResources.PlayTick2();
                                }
                                infoHandlerBase.SetDataStack(_ExpanderData.Data);
                                infoHandlerBase.OnShow();
                            }
                        }
                    }

                    // Runs for every left click, including double clicks and clicks that changed
                    // nothing.
                    OnPointerClickData(ev);
                }
            }
        }

        public virtual void OnPointerEnter(PointerEventData ev)
        {
            if (infoHandlerBase != null && _ExpanderData != null && _ExpanderData.Data != null)
            {
                // Hover only sets the handler's current data and shows it; the stack is not
                // touched.
                infoHandlerBase.SetData(_ExpanderData.Data);
                infoHandlerBase.OnShow();
            }
        }
        public virtual void OnPointerExit(PointerEventData ev)
        {
            if (infoHandlerBase != null && _ExpanderData != null)
            {
                infoHandlerBase.SetDataRecall();
            }
        }


        public override void ResetComponent()
        {
            // CheckComponents resolves the references again by the names Check and this each time
            // the component is reset or validated.
            _check = this.CheckComponents(_check, "Check");
            _ExpanderData = this.CheckComponents(_ExpanderData, "this");
        }
        public override void OnValidateComponent()
        {
            _check = this.CheckComponents(_check, "Check");
            _ExpanderData = this.CheckComponents(_ExpanderData, "this");
        }
    }

}
