/*
 * Gives an IndependenceBase-derived component the same modal-opening and white/gray tint helpers
 * as ButtonExpander, working on the label, multi-label and icon targets it inherits. Each setter
 * that changes the interactable flag writes it before reading it back for the color, so the colors
 * follow the argument. SetInteractableIconText alone recolors without touching the flag.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
    //-------<ファイル File>-------
    //ButtonIndependence : IndependenceBase

    //==============================================================
    //========================クラス Class==========================
    //==============================================================

    //----------------------------
    //＄ ButtonIndependence : IndependenceBase
    //----------------------------

    [AddComponentMenu("Core/Expander/Button/ButtonIndependence")]
    [DisallowMultipleComponent]
    public class ButtonIndependence : IndependenceBase
    {
        GameObject goFocusSelect;
        [SerializeField] protected ButtonExpanderGroup _CheckGroup;
        [SerializeField] protected Sprite _SwapSprite;
        protected Sprite _SwapSpriteBack;

        protected override void Awake()
        {
        }

        protected override void Start()
        {

        }
        #region Expander
        /// <summary>
        /// Passes the object straight to the CoreModalControl singleton; the string overload below
        /// passes a string instead.
        /// </summary>
        public void OnActiveModal(GameObject obj)
        {
            CoreModalControl.Instance.ActiveModal(obj);
        }
        public void OnActiveModal(string s)
        {
            CoreModalControl.Instance.ActiveModal(s);
        }
        /// <summary>
        /// Unlike ButtonExpander's version, no sprite is restored here; only the flag and the three
        /// tints change.
        /// </summary>
        public void SetInteractableAll(bool b)
        {
            this.interactable = b;
            if (m_LabelTarget != null) m_LabelTarget.color = interactable ? Color.white : Color.gray;
            if (m_MLabelTarget != null) m_MLabelTarget.color = interactable ? Color.white : Color.gray;
            if (m_IconTarget != null) m_IconTarget.color = interactable ? Color.white : Color.gray;
        }
        public void SetInteractableIconText(bool b)
        {
            if (m_LabelTarget != null) m_LabelTarget.color = b ? Color.white : Color.gray;
            if (m_MLabelTarget != null) m_MLabelTarget.color = b ? Color.white : Color.gray;
            if (m_IconTarget != null) m_IconTarget.color = b ? Color.white : Color.gray;
        }
        /// <summary>
        /// Optional switches: sw[0] recolors m_MLabelTarget and sw[1] recolors m_IconTarget; extra
        /// entries are ignored and m_LabelTarget keeps its color. Example: SetInteractable(true,
        /// true) enables the button and whitens only the multi-label.
        /// </summary>
        public void SetInteractable(bool b, params bool[] sw)
        {
            this.interactable = b;
            if (sw.Length > 0)
            {
                if (sw.Length > 0 && sw[0])
                {
                    if (m_MLabelTarget != null) m_MLabelTarget.color = interactable ? Color.white : Color.gray;
                }
                if (sw.Length > 1 && sw[1])
                {
                    if (m_IconTarget != null) m_IconTarget.color = interactable ? Color.white : Color.gray;
                }
            }
        }
        /// <summary>
        /// Identical in effect to SetInteractableAll in this class.
        /// </summary>
        public void SetInteractableText(bool b)
        {
            this.interactable = b;
            if (m_LabelTarget != null) m_LabelTarget.color = interactable ? Color.white : Color.gray;
            if (m_MLabelTarget != null) m_MLabelTarget.color = interactable ? Color.white : Color.gray;
            if (m_IconTarget != null) m_IconTarget.color = interactable ? Color.white : Color.gray;
        }
        #endregion

    }
}
