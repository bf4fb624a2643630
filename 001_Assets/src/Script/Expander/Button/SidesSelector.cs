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
    //＄ SidesSelector : MonoBehaviour
    //----------------------------
    public class SidesSelector : MonoBehaviour ,IPointerEnterHandler{
        //-------<Field>-------
        [SerializeField]TextMeshProUGUI _HelpText		;
		[SerializeField]string _HelpMess;
		[SerializeField]ButtonSelectorEvent _OnChanged	;
        public int select;
        [SerializeField]
		private ButtonExpander[] _buttonSelect;
        public ButtonExpander[] ButtonSelect { get { return _buttonSelect; } }
        SoundResources _soundResources;
		public SoundResources soundResources {
			get {
				if(_soundResources==null){
					_soundResources = Resources.Load<SoundResources>( "SoundResources"  );
				}
				return _soundResources; 
			}
		}
        [SerializeField] private string _file;
        [SerializeField] private string _name;
        /// <summary>
        /// Indexes follow array order, so a button's position is the value kept in select and sent
        /// in ButtonEventData.
        /// </summary>
        void Awake(){
            for(int i=0;i<_buttonSelect.Length;i++){
                _buttonSelect[i].buttonIndex = i;
            }
        }
        void Start()
        {

        }

        void Update()
        {

        }
        /// <summary>
        /// Clicking the current choice plays no sound and raises no change event.
        /// </summary>
        public void OnSelecter(ButtonEventData ev){
            if (select!=ev.buttonIndex)
            {
                Debug.Log("OnSelect= "+ev.buttonIndex);
                SoundManager5.Instance.PlaySystem(soundResources.Tick);
                SetSelect(ev.buttonIndex);
                SetChanged();
            }
        }
		/// <summary>
		/// Help text comes from TextResource when _file is set; otherwise the fixed _HelpMess is
		/// shown.
		/// </summary>
		public void OnPointerEnter (PointerEventData eventData){
			Debug.Log("OnHelpSelect");
            if (!string.IsNullOrEmpty(_file)){
                _HelpText.text = TextResource.Get(_file, _name, true);
            }else{
                _HelpText.text = _HelpMess;
            }
        }
		public void SetChanged(){
			_OnChanged.Invoke(name,select);
        }
        /// <summary>
        /// Any index above 0 reads as true; SetSelect(bool) writes 1 or 0, so a two-button selector
        /// works as a bool.
        /// </summary>
        public bool GetSelectBool() {
            return select > 0;
        }
        public int GetSelect()
        {
            return select;
        }
        public void SetSelect(bool n)
        {
            if (n) SetSelect(1);
            else SetSelect(0);
        }
        /// <summary>
        /// The selected button becomes non-interactable and the others interactable; an
        /// out-of-range n leaves all of them enabled.
        /// </summary>
        public void SetSelect(int n)
        {
            select = n;
            for (int i = 0; i < _buttonSelect.Length; i++)
            {
                _buttonSelect[i].interactable = i != select;
            }
        }
    }
}
