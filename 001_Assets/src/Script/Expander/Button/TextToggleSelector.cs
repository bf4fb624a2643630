/*
 * Keeps one boolean per entry of _button and raises _OnChanged whenever an entry changes, keyed by
 * the object name plus the index. Changes arrive either as button events, which flip the current
 * value, or through the fixed OnChanged_0 to OnChanged_9 entry points, which set it. Each change
 * updates the matching ButtonExpander's check text and shows its disabled sprite while the entry
 * is off.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using CoreSystem.SoundManager;
using TMPro;

namespace CoreSystem.Expander
{
    //==============================================================
    //========================クラス Class==========================
    //==============================================================
    //----------------------------
    //＄ TextToggleSelector : MonoBehaviour
    //----------------------------
    public class TextToggleSelector : MonoBehaviour ,IPointerEnterHandler{
        //-------<Field>-------
        [SerializeField]TextMeshProUGUI _HelpText		;
		[SerializeField]string _HelpMess;
		[SerializeField]ButtonSelectorEvent _OnChanged	;
        /// <summary>
        /// Indexed in step with _button; an index beyond either array throws.
        /// </summary>
        public bool[] select	;
        [SerializeField]
		private ButtonExpander[] _button;
        [SerializeField] private string _file;
        [SerializeField] private string _name;
        void Start()
        {

        }

        void Update()
        {

        }
        /// <summary>
        /// Same help lookup as OnPointerEnter, for wiring to a button event instead of hover.
        /// </summary>
        public void OnHelpSelect(ButtonEventData ev){
            if (!string.IsNullOrEmpty(_file)){
                _HelpText.text = TextResource.Get(_file, _name, true);
            }else{
                _HelpText.text = _HelpMess;
            }
        }
		public void OnPointerEnter (PointerEventData eventData){
			Debug.Log("OnHelpSelect");
            if (!string.IsNullOrEmpty(_file)){
                _HelpText.text = TextResource.Get(_file, _name, true);
            }else{
                _HelpText.text = _HelpMess;
            }
        }
        public void OnChanged(int n, bool b) {
            SetSelect(n, b);
            SetChanged(n);
        }

        public void OnChanged(ButtonEventData e)
        {
            // Flips the stored value for the button's index; for example, index 2 that is
            // currently true becomes false.
            OnChanged(e.buttonIndex, !select[e.buttonIndex]);
        }
        /// <summary>
        /// Fixed-index entry points for event wiring; only indexes that exist in both select and
        /// _button are usable.
        /// </summary>
        public void OnChanged_0(bool b) { OnChanged(0, b); }
        public void OnChanged_1(bool b) { OnChanged(1, b); }
        public void OnChanged_2(bool b) { OnChanged(2, b); }
        public void OnChanged_3(bool b) { OnChanged(3, b); }
        public void OnChanged_4(bool b) { OnChanged(4, b); }
        public void OnChanged_5(bool b) { OnChanged(5, b); }
        public void OnChanged_6(bool b) { OnChanged(6, b); }
        public void OnChanged_7(bool b) { OnChanged(7, b); }
        public void OnChanged_8(bool b) { OnChanged(8, b); }
        public void OnChanged_9(bool b) { OnChanged(9, b); }

        public bool GetSelect(int n)
        {
            return  select[n];
        }
        public void SetChanged(int n){
			// Key example: an object named Opt with n = 3 sends Opt_3, with the value 1 for on or
			// 0 for off.
			string s = name+"_"+n.ToString();
            float f = select[n] ? 1 : 0;
			_OnChanged.Invoke(s,f);
        }
        public void SetSelect(int n, bool b) {
            select[n] = b;
            _button[n].SetActiveCheckText(select[n]);
            _button[n].SetSwapSpriteDisble(!select[n]);
        }
    }
}
