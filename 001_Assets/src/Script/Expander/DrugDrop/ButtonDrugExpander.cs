using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace CoreSystem.Expander
{
    //-------<ファイル File>-------
    //ButtonDrugExpander : DrugExpander

    //==============================================================
    //========================クラス Class==========================
    //==============================================================


    //----------------------------
    //＄ ButtonDrugExpander : DrugExpander
    //----------------------------

    [AddComponentMenu("Core/Expander/DrugDrop/ButtonDrugExpander")]
    [RequireComponent(typeof(ButtonExpander))]
    [RequireComponent(typeof(CanvasGroup))]
    [DisallowMultipleComponent]
    public class ButtonDrugExpander : DrugExpanderBase<ButtonExpander, Button>, IBeginDragHandler, IDragHandler, IEndDragHandler{
    }
}
