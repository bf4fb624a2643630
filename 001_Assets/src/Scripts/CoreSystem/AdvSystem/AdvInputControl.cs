using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Video;
using TMPro;
using DG.Tweening;
using CoreSystem.RootManager;


namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Unity component that receives pointer clicks on its object through IPointerClickHandler. The
    /// handler reads which button was pressed but does nothing with it, and the lifecycle and
    /// control-setup hooks are empty.
    /// </summary>
    public class AdvInputControl : CoreMonoBehaviour, IPointerClickHandler
    {

        public override void ResetControlComponents()
        {
            SetControlComponents();
        }
        public override void SetControlComponents()
        {

        }

        //初期化
        void Start()
        {

        }


        void Update()
        {

        }

        //入力検出
        public void OnPointerClick(PointerEventData eventData)
        {
            var mouse = eventData.button;
            return;
        }



    }
}
