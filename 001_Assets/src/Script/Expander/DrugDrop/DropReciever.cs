/*
 * Handles drops of DrugExpander objects. On a left-button drop it returns the dragged object to
 * its position. If this receiver's id is empty or equals the dragged object's id, it then raises
 * m_OnDrop with both objects and both ExpanderData values. The drop event can be replaced at
 * runtime through SetEndDrag, and the SoundResources asset is loaded lazily on first use.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
    //==============================================================
    //========================クラス Class==========================
    //==============================================================


    //----------------------------
    //＄ DropReciever : MonoBehaviour, IDropHandler
    //----------------------------

    [AddComponentMenu("Core/Expander/DrugDrop/DropReciever")]
    [DisallowMultipleComponent]
    public class DropReciever : MonoBehaviour,IDropHandler{
        [SerializeField] protected SoundResources.SoundType _DropSoundType = SoundResources.SoundType.Tick;
        protected SoundResources _soundResources;
        [SerializeField] protected ExpanderData _expanderData;
        [SerializeField]
        public string id = "";
        [SerializeField]
        protected ExpanderButtonEvent m_OnDrop;

        /// <summary>
        /// Loads once from Resources and caches the result; a failed load leaves the cache null, so
        /// the next access tries again.
        /// </summary>
        protected SoundResources soundResources
        {
            get
            {
                if (_soundResources == null)
                {
                    _soundResources = Resources.Load<SoundResources>("SoundResources");
                }
                return _soundResources;
            }
        }
        public AudioClip DropSound { get { return soundResources == null ? null : soundResources.GetTypeAudio(_DropSoundType); } }
        public ExpanderData expanderData { get { return _expanderData; } }
        void Start()
        {

        }

        void Update()
        {

        }
        public void SetEndDrag(ExpanderButtonEvent ev)
        {
            m_OnDrop=ev;
        }
		public void OnDrop (PointerEventData ev){
            // Ignores drops made with any button other than the left one, and drops with no
            // dragged object.
            if (ev.button!=PointerEventData.InputButton.Left || ev.pointerDrag==null)return;
            Debug.Log(StringExtensions.Field("OnDrop.eventData", ev.pointerDrag.name));
            DrugExpander de = ev.pointerDrag.GetComponent<DrugExpander>();
            if(de!=null){
                // The position is reset for every DrugExpander drop, whether or not the id
                // matches.
                de.ResetPosision();
                bool b=true;
                // An empty id accepts any drag; for example, id "A" accepts only drags whose id is
                // "A".
                if(!string.IsNullOrEmpty(id)){
                    b=id == de.id;
                }
                if(b){
                    // Data array order: this receiver's data first, then the dragged object's; the
                    // index is always -1.
                    m_OnDrop.Invoke(new ButtonEventData(this.gameObject, ev.pointerDrag, ev, -1, new ExpanderData[]{expanderData,de.expanderData}));
                }
            }
        }
        IEnumerator OnDropEvent(PointerEventData ev){
            DrugExpander de = ev.pointerDrag.GetComponent<DrugExpander>();
            if(de!=null){
                yield return null;
                m_OnDrop.Invoke(new ButtonEventData(this.gameObject, ev.pointerDrag, ev, -1, new ExpanderData[]{expanderData,de.expanderData}));
            }
        }
    }
}
