/*
 * Pairs a SliderExpander with a help text and a change event. Hovering shows the help text. A
 * slider change stores the value, writes it back to the slider and raises _OnChanged with this
 * object's name and the value.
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
    //＄ SliderSelector : MonoBehaviour
    //----------------------------
    public class SliderSelector : MonoBehaviour, IPointerEnterHandler{
        //-------<Field>-------
        [SerializeField]TextMeshProUGUI _HelpText		;
		[SerializeField]string _HelpMess;
		[SerializeField]ButtonSelectorEvent _OnChanged	;
        public float select;
        [SerializeField]
		private SliderExpander _sliderButton;
        public SliderExpander Slider { get { return _sliderButton; } }
        [SerializeField] private string _file;
        [SerializeField] private string _name;

        public string HelpMess { get { return _HelpMess; } set { _HelpMess = value; } }
        void Start()
        {

        }

        void Update()
        {

        }
		/// <summary>
		/// Text from TextResource via _file and _name takes priority; _HelpMess is used only when
		/// _file is null or empty.
		/// </summary>
		public void OnPointerEnter (PointerEventData eventData){
            if (!string.IsNullOrEmpty(_file)){
                _HelpText.text = TextResource.Get(_file, _name, true);
            }else{
                _HelpText.text = _HelpMess;
            }
        }
        public void OnChanged(float f){
            // The value is written back to the slider before the event fires, so listeners see
            // select and the slider in agreement.
            SetSelect(f);
            SetChanged();
        }
		public void SetChanged(){
			// Sends the GameObject name as the key, so listeners tell selectors apart by object
			// name.
			_OnChanged.Invoke(name,select);
        }
        public float GetSelect()
        {
            return select;
        }
        public void SetSelect(float f)
        {
            select = f;
            // select is stored before the slider is set, so GetSelect returns the new value even
            // if setting the slider triggers other handlers.
            _sliderButton.ButtonTarget.value = select;
        }
    }
}
