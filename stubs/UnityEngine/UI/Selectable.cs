// Stand-in for Unity's UnityEngine.UI.Selectable, Navigation, ColorBlock and SpriteState (not the real engine):
// a UI control that can be selected through EventSystem.current, is interactable (also as the CanvasGroups on
// it and above allow), follows its navigation on move events (explicit targets, or for the automatic modes the
// nearest enabled Selectable's centre in that direction) and, with the SpriteSwap transition, shows the
// sprite of its state on its image (no pointer down reaches it, so it is never pressed). The ColorTint transition
// only tints the drawn result in Unity, which is not modelled: it does nothing here.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [Serializable]
    public struct Navigation
    {
        [Flags]
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

        [SerializeField] Mode m_Mode;
        [SerializeField] Selectable m_SelectOnUp;
        [SerializeField] Selectable m_SelectOnDown;
        [SerializeField] Selectable m_SelectOnLeft;
        [SerializeField] Selectable m_SelectOnRight;

        public Mode mode { get { return m_Mode; } set { m_Mode = value; } }
        public Selectable selectOnUp { get { return m_SelectOnUp; } set { m_SelectOnUp = value; } }
        public Selectable selectOnDown { get { return m_SelectOnDown; } set { m_SelectOnDown = value; } }
        public Selectable selectOnLeft { get { return m_SelectOnLeft; } set { m_SelectOnLeft = value; } }
        public Selectable selectOnRight { get { return m_SelectOnRight; } set { m_SelectOnRight = value; } }

        public static Navigation defaultNavigation { get { return new Navigation { m_Mode = Mode.Automatic }; } }
    }

    [Serializable]
    public struct ColorBlock
    {
        /// <summary>
        /// Only the normal colour is kept, whereas Unity's default block also holds highlighted,
        /// pressed, selected and disabled colours, a colour multiplier and a fade duration.
        /// </summary>
        [SerializeField] Color m_NormalColor;

        public Color normalColor { get { return m_NormalColor; } set { m_NormalColor = value; } }

        public static ColorBlock defaultColorBlock
        {
            get
            {
                return new ColorBlock
                {
                    m_NormalColor = new Color(1f, 1f, 1f, 1f),
                };
            }
        }
    }

    [Serializable]
    public struct SpriteState
    {
        [SerializeField] Sprite m_HighlightedSprite;
        [SerializeField] Sprite m_PressedSprite;
        [SerializeField] Sprite m_SelectedSprite;
        [SerializeField] Sprite m_DisabledSprite;

        public Sprite highlightedSprite { get { return m_HighlightedSprite; } set { m_HighlightedSprite = value; } }
        public Sprite pressedSprite { get { return m_PressedSprite; } set { m_PressedSprite = value; } }
        public Sprite selectedSprite { get { return m_SelectedSprite; } set { m_SelectedSprite = value; } }
        public Sprite disabledSprite { get { return m_DisabledSprite; } set { m_DisabledSprite = value; } }
    }

    public class Selectable : UIBehaviour,
        IMoveHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        public enum Transition { None, ColorTint, SpriteSwap }
        enum SelectionState { Normal, Highlighted, Selected, Disabled }

        // The enabled Selectables, for the automatic navigation.
        static readonly List<Selectable> s_Selectables = new List<Selectable>();

        [SerializeField] Navigation m_Navigation = Navigation.defaultNavigation;
        [SerializeField] Transition m_Transition = Transition.ColorTint;
        [SerializeField] ColorBlock m_Colors = ColorBlock.defaultColorBlock;
        [SerializeField] SpriteState m_SpriteState;
        [SerializeField] bool m_Interactable = true;
        [SerializeField] Graphic m_TargetGraphic;

        [NonSerialized] bool m_PointerInside, m_HasSelection;

        protected Selectable() { }

        public Navigation navigation { get { return m_Navigation; } set { m_Navigation = value; OnSetProperty(); } }
        public Transition transition { get { return m_Transition; } set { m_Transition = value; OnSetProperty(); } }
        public ColorBlock colors { get { return m_Colors; } set { m_Colors = value; OnSetProperty(); } }
        public SpriteState spriteState { get { return m_SpriteState; } set { m_SpriteState = value; OnSetProperty(); } }
        public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; OnSetProperty(); } }
        /// <summary>targetGraphic as an Image.</summary>
        public Image image { get { return m_TargetGraphic as Image; } set { m_TargetGraphic = value; } }

        public bool interactable
        {
            get { return m_Interactable; }
            set
            {
                if (m_Interactable == value) return;
                m_Interactable = value;
                if (!m_Interactable && EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject)
                    EventSystem.current.SetSelectedGameObject(null);
                OnSetProperty();
            }
        }

        /// <summary>interactable, and no enabled CanvasGroup on it or above forbids it.</summary>
        public virtual bool IsInteractable() { return m_Interactable && GroupsAllowInteraction(); }

        bool GroupsAllowInteraction()
        {
            // Every enabled CanvasGroup up to the root is checked. Unlike Unity, a group with
            // ignoreParentGroups set does not stop the walk, so a non-interactable group above it
            // still disables this control here.
            for (var t = transform; t != null; t = t.parent)
                foreach (var g in t.GetComponents<CanvasGroup>())
                    if (g.enabled && !g.interactable) return false;
            return true;
        }

        protected override void Awake()
        {
            if (m_TargetGraphic == null) m_TargetGraphic = GetComponent<Graphic>();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            if (!s_Selectables.Contains(this)) s_Selectables.Add(this);
            if (EventSystem.current != null && EventSystem.current.currentSelectedGameObject == gameObject) m_HasSelection = true;
            DoStateTransition(CurrentState);
        }

        protected override void OnDisable()
        {
            s_Selectables.Remove(this);
            m_PointerInside = m_HasSelection = false;
            if (m_Transition == Transition.SpriteSwap && image != null) image.overrideSprite = null;
            base.OnDisable();
        }

        SelectionState CurrentState
        {
            get
            {
                if (!IsInteractable()) return SelectionState.Disabled;
                if (m_HasSelection) return SelectionState.Selected;
                if (m_PointerInside) return SelectionState.Highlighted;
                return SelectionState.Normal;
            }
        }

        void OnSetProperty() { DoStateTransition(CurrentState); }

        void Evaluate()
        {
            if (!IsActive() || !IsInteractable()) return;
            DoStateTransition(CurrentState);
        }

        void DoStateTransition(SelectionState state)
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            if (m_Transition != Transition.SpriteSwap || image == null) return;
            Sprite s = null;
            switch (state)
            {
                case SelectionState.Highlighted: s = m_SpriteState.highlightedSprite; break;
                case SelectionState.Selected: s = m_SpriteState.selectedSprite; break;
                case SelectionState.Disabled: s = m_SpriteState.disabledSprite; break;
            }
            image.overrideSprite = s;
        }

        /// <summary>Makes this the selection of EventSystem.current.</summary>
        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting) return;
            es.SetSelectedGameObject(gameObject);
        }

        public virtual Selectable FindSelectableOnLeft()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnLeft;
            return (m_Navigation.mode & Navigation.Mode.Horizontal) != 0 ? FindSelectable(transform.rotation * Vector3.left) : null;
        }
        public virtual Selectable FindSelectableOnRight()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnRight;
            return (m_Navigation.mode & Navigation.Mode.Horizontal) != 0 ? FindSelectable(transform.rotation * Vector3.right) : null;
        }
        public virtual Selectable FindSelectableOnUp()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnUp;
            return (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(transform.rotation * Vector3.up) : null;
        }
        public virtual Selectable FindSelectableOnDown()
        {
            if (m_Navigation.mode == Navigation.Mode.Explicit) return m_Navigation.selectOnDown;
            return (m_Navigation.mode & Navigation.Mode.Vertical) != 0 ? FindSelectable(transform.rotation * Vector3.down) : null;
        }

        /// <summary>The interactable, navigable Selectable whose centre lies most nearly and closely in dir.</summary>
        Selectable FindSelectable(Vector3 dir)
        {
            float len = (float)Math.Sqrt(dir.x * dir.x + dir.y * dir.y + dir.z * dir.z);
            if (len == 0f) return null;
            // Distances run from this object's transform position to each candidate's transform
            // position. Unity instead starts from the point on this control's rect edge in the
            // move direction and aims at each candidate's rect centre, so controls whose pivots
            // are not at their centres can get a different pick here.
            Vector3 pos = transform.position;
            Selectable best = null;
            float bestScore = float.NegativeInfinity;
            foreach (var sel in s_Selectables)
            {
                if (sel == this || sel == null) continue;
                if (!sel.IsInteractable() || sel.navigation.mode == Navigation.Mode.None) continue;
                Vector3 p = sel.transform.position;
                float vx = p.x - pos.x, vy = p.y - pos.y, vz = p.z - pos.z;
                float dot = (vx * dir.x + vy * dir.y + vz * dir.z) / len;
                if (dot <= 0f) continue;
                float score = dot / (vx * vx + vy * vy + vz * vz);
                if (score > bestScore) { bestScore = score; best = sel; }
            }
            return best;
        }

        void Navigate(AxisEventData eventData, Selectable sel)
        {
            if (sel != null && sel.IsActive()) eventData.selectedObject = sel.gameObject;
        }

        public virtual void OnMove(AxisEventData eventData)
        {
            switch (eventData.moveDir)
            {
                case MoveDirection.Right: Navigate(eventData, FindSelectableOnRight()); break;
                case MoveDirection.Up: Navigate(eventData, FindSelectableOnUp()); break;
                case MoveDirection.Left: Navigate(eventData, FindSelectableOnLeft()); break;
                case MoveDirection.Down: Navigate(eventData, FindSelectableOnDown()); break;
            }
        }

        public virtual void OnPointerEnter(PointerEventData eventData) { m_PointerInside = true; Evaluate(); }
        public virtual void OnPointerExit(PointerEventData eventData) { m_PointerInside = false; Evaluate(); }
        public virtual void OnSelect(BaseEventData eventData) { m_HasSelection = true; Evaluate(); }
        public virtual void OnDeselect(BaseEventData eventData) { m_HasSelection = false; Evaluate(); }
    }
}
