/*
 * Tracks the object currently being dragged and cancels that drag once no pointer is held. Each
 * frame, if the left mouse button is up, no touches remain, a target is set and no drop is in
 * progress, it sends the target back to its position and deactivates its own GameObject.
 * SetDrugTarget starts tracking and clears IsDroping.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using CoreSystem.SoundManager;

namespace CoreSystem.Expander
{
    //-------<ファイル File>-------
    //DropMasterReciever : MonoBehaviour

    //==============================================================
    //========================クラス Class==========================
    //==============================================================


    //----------------------------
    //＄ DropMasterReciever : MonoBehaviour, IDropHandler
    //----------------------------

    [AddComponentMenu("Core/Expander/DrugDrop/DropMasterReciever")]
    [DisallowMultipleComponent]
    public class DropMasterReciever : MonoBehaviour,IDropHandler{
        public GameObject DrugTarget;
        public bool IsDroping;

        void Start()
        {

        }

        void Update()
        {
            // ResetDrag deactivates this object, so Update stops running until something activates
            // it again.
            if(!Input.GetMouseButton(0) && Input.touchCount==0 && DrugTarget!=null && !IsDroping){
                ResetDrag();
            }
        }
        public void OnDrop (PointerEventData eventData){
        }
        public void OnPointerEnter(PointerEventData eventData)
        {
        }
        public void ResetDrag()
        {
            // Returns early when already inactive, so a second call changes nothing, including
            // DrugTarget.
            if(!this.gameObject.activeSelf)return;
            if (DrugTarget != null){
                // The target must carry a DrugExpander component, or this call throws.
                DrugTarget.GetComponent<DrugExpander>().ResetPosision();
            }
            DrugTarget = null;
            IsDroping = false;
            this.gameObject.SetActive(false);
            Debug.Log("coreDropMasterReciever.SetDrugTarget.ResetDrag.IsDroping= "+IsDroping+" DrugTarget="+DrugTarget);

        }
        public bool activeSelf { get { return gameObject.activeSelf; } }
        public void SetActive(bool b){ gameObject.SetActive(b);  }
        public void SetDrugTarget(GameObject obj)
        {
            Debug.Log("coreDropMasterReciever.SetDrugTarget.startDrug= "+obj);
            // Starting a new drag clears any earlier drop-in-progress flag, so the Update check
            // can cancel this drag.
            IsDroping = false;
            DrugTarget =obj;
        }
    }
}
