/*
 * Turns a Button into a toggle that can show a panel, show a marker object and swap the button
 * sprite, with radio-style grouping. One instance acts as the group leader: members point
 * _ToggleGroup at it and add themselves to its set in Awake. A click on a member asks the leader
 * to turn that member on and every other member off. Awake captures the original sprite before
 * applying the Inspector's initial panel and on states, so turning off can later restore it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
    //-------<ファイル File>-------
    //ButtonToggleExpander : ExpanderBase

    //==============================================================
    //========================クラス Class==========================
    //==============================================================

    //----------------------------
    //＄ ButtonToggleExpander : ExpanderBase<Button>
    //----------------------------

    [RequireComponent(typeof(Button))]
    [DisallowMultipleComponent]
    public class ButtonToggleExpander : ExpanderBase<Button>{
        GameObject goFocusSelect;

        [SerializeField] private GameObject _Panel;
        [SerializeField] private bool _IsPanel = false;
        [SerializeField] private GameObject _Toggle;
        /// <summary>
        /// Sprite captured in Awake and restored when the toggle turns off.
        /// </summary>
        Sprite _swapOrig;
        [SerializeField] private Sprite _swap;
        [SerializeField] private bool _IsOn = false;
        [SerializeField] private ButtonToggleExpander _ToggleGroup;
        /// <summary>
        /// Members registered with this instance as their leader; a HashSet, so repeated
        /// registration adds nothing.
        /// </summary>
        HashSet<ButtonToggleExpander> _ToggleGroupList = new HashSet<ButtonToggleExpander>();
        /// <summary>
        /// Member chosen by the last SetToggleGroup call on this leader.
        /// </summary>
        public ButtonToggleExpander SelectToggleGroup;

        public bool IsPanel { get { return _IsPanel; } }
        public bool IsOn { get { return _IsOn; } }

        public void AddSelect(ButtonToggleExpander s) { _ToggleGroupList.Add(s); }


        protected override void Awake(){
            // Must run before SetActiveOn below, which may overwrite the sprite with _swap.
            _swapOrig = m_ButtonTarget.image.sprite;
            if (_ToggleGroup != null)
            {
                _ToggleGroup.AddSelect(this);
            }
            SetActivePanel(_IsPanel);
            SetActiveOn(_IsOn);
        }
        protected override void Start()
        {

        }


#region Expander
        public void SetActivePanel(bool b){
            _IsPanel = b;
            if (_Panel!=null){
                _Panel.SetActive(_IsPanel);
            }
        }
		/// <summary>
		/// The sprite changes only when _swap is set; otherwise only the marker object reflects the
		/// state.
		/// </summary>
		public void SetActiveOn(bool b){
            _IsOn = b;
            if (_Toggle != null)
            {
                _Toggle.SetActive(_IsOn);
            }
            if(_swap!=null){
                if (b)
                {
                    m_ButtonTarget.image.sprite = _swap;
                }else{
                    m_ButtonTarget.image.sprite = _swapOrig;
                }
            }
        }
        /// <summary>
        /// Turns every registered member off without recording a selection; SelectToggleGroup keeps
        /// its old value.
        /// </summary>
        public void ResetToggleGroup()
        {
            foreach(ButtonToggleExpander o in _ToggleGroupList)
            {
                o.SetActiveOn(false);
            }
        }
        public void SetToggleGroup(ButtonToggleExpander s)
        {
            SelectToggleGroup = s;
            foreach (ButtonToggleExpander o in _ToggleGroupList)
            {
                o.SetActiveOn(o==SelectToggleGroup);
            }
        }
		/// <summary>
		/// Runs the base click handling first, then the group update. Without a leader, nothing in
		/// this method changes the on state.
		/// </summary>
		public override void OnPointerClick (PointerEventData eventData){
            base.OnPointerClick(eventData);
            if(_ToggleGroup!=null){
                _ToggleGroup.SetToggleGroup(this);

            }
        }
#endregion

    }
}
