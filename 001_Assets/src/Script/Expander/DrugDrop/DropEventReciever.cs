/*
 * Extends a drop target with click handling. A pointer click whose click count is 2 raises
 * _OnDoubleClick, and any other count raises _OnClick. Each event carries ButtonEventData naming
 * this object, with index 0 and no dragged object or data. Click sound clips are looked up by type
 * through the inherited soundResources loader.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
    //-------<ファイル File>-------
    //DropEventReciever : DropReciever

    //==============================================================
    //========================クラス Class==========================
    //==============================================================


    //----------------------------
    //＄ DropEventReciever : DropReciever
    //----------------------------
    [AddComponentMenu("Core/Expander/DrugDrop/DropEventReciever")]
    [DisallowMultipleComponent]
    public class DropEventReciever : DropReciever, IPointerClickHandler{
        [SerializeField] 
        protected SoundResources.SoundType _ClickSoundType;
        [SerializeField] 
        protected SoundResources.SoundType _DoubleClickSoundType = SoundResources.SoundType.Tick;
        [SerializeField]
        ExpanderButtonEvent _OnClick;
        [SerializeField]
        ExpanderButtonEvent _OnDoubleClick;
        //-------<Public>-------
        public AudioClip ClickSound{ get { return soundResources==null? null : soundResources.GetTypeAudio(_ClickSoundType); } }
        /// <summary>
        /// Both sound getters return null when the SoundResources asset cannot be loaded.
        /// </summary>
        public AudioClip DoubleClickSound{ get { return soundResources==null? null : soundResources.GetTypeAudio(_DoubleClickSoundType); } }
        void Start()
        {

        }

        void Update()
        {

        }
        public void OnPointerClick(PointerEventData eventData)
        {
            // A third rapid click has a count of 3, so it goes to _OnClick rather than
            // _OnDoubleClick.
            if (eventData.clickCount == 2)
            {
                Debug.Log("_OnDoubleClick");
                _OnDoubleClick.Invoke(new ButtonEventData(this.gameObject, null, eventData, 0, null));
            }
            else
            {
                Debug.Log("_OnClick");
                _OnClick.Invoke(new ButtonEventData(this.gameObject, null, eventData, 0, null));
            }
        }
    }
}
