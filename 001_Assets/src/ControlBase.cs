/*
 * Abstract base for modal UI controls. Subclasses supply the open, close and key-handling logic.
 * The base enables or disables raycasters to allow or block pointer input, forwards lock and
 * unlock requests to CoreModalControl, and gathers ICallUpdareDraw children so they can be
 * refreshed. Through ICoreModalControl, the modal controller can read and switch this component's
 * enabled state and reach its GameObject.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public abstract class ControlBase : ComponentsBase,ICoreModalControl {

	public GameObject firstSelected;
	public GameObject ReturnSelected;
	public bool focusActive = true;

	int pixelQuality = 2;

	[SerializeField]
	List<GraphicRaycaster> _graphicRaycasterList;
	[SerializeField]
	PhysicsRaycaster _physicsRaycaster;

	//リセット用

	public List<ICallUpdareDraw> callUpdareDrawList = new List<ICallUpdareDraw>(); 

	/* 継承用関数 */
	public abstract IEnumerator OnOpen();
	public abstract IEnumerator OnClose();
	public abstract void OnKeyUpdate();

	/* 継承用Virtual関数 */
	public virtual IEnumerator OnLoadAsset(){yield break;}
	public virtual void OnPreOpen(GameObject robj){}
	public virtual void OnRightClick(){
		// By default a right click passes ReturnSelected to ExecuteEventClick.
		ExecuteEventClick (ReturnSelected);
	}
	public virtual void OnClick(){}
	public virtual void StopPrtocess(){}

	/* クラス処理 */

	#region モーダル制御

	public void SetRaycastEnabled(bool b)
	{
		// When the serialized list is empty, only the GraphicRaycaster on this object is toggled,
		// if it has one; the physics raycaster is handled separately in both cases.
		if(_graphicRaycasterList.Count == 0)
		{
			var g = gameObject.GetComponent<GraphicRaycaster>();
			if (g != null) {
				g.enabled = b;
			}
		}
		else
		{
			foreach (GraphicRaycaster gg in _graphicRaycasterList) {
				gg.enabled = b;
			}
		}

		if (_physicsRaycaster != null) {
			_physicsRaycaster.enabled = b;
		}
	}

	public GraphicRaycaster[] GetRaycastList(){
		var ret = new List<GraphicRaycaster>();
		// Uses the same fallback as SetRaycastEnabled but adds the GetComponent result even when
		// it is null, so an object without a raycaster yields a one-element array holding null.
		if (_graphicRaycasterList.Count == 0) {
			ret.Add (gameObject.GetComponent<GraphicRaycaster> ());
		} else {
			foreach (GraphicRaycaster gg in _graphicRaycasterList) {
				ret.Add (gg);
			}
		}
		return ret.ToArray ();
	}

	public void GetICallUpdareDraw(){
		foreach (GameObject g in CoreSystem.GetAllChildren.GetAll(gameObject)) {
			var i = g.GetComponent<ICallUpdareDraw> ();
			if (i != null) {
				callUpdareDrawList.Add (i);
			}
		}
	}
	public void CallUpdateDrawEvent()
	{
		// The child list is built on the first call and reused afterwards; children added later
		// are not picked up, and if none were found the search runs again on each call.
		if (callUpdareDrawList.Count == 0) {
			GetICallUpdareDraw ();
		}
		foreach (ICallUpdareDraw i in callUpdareDrawList) {
			i.OnCallUpdareDraw ();
		}
	}
	#region Protect関数群

	protected void OnUnlockInputFirst(){
		OnUnlockInputFirst (firstSelected);
	}

	protected void OnUnlockInputFirst(GameObject g){
        // Unlocking passes true to SetLock, matching OnlockInput passing false; g is stored as the
        // backup select target only when it is a live object.
        CoreModalControl.Instance.SetLock (true,g);

		if (g) {
			CoreSystem.Expander.ExpanderEventBase.backupSelectTarget = g;
		}
	}
	protected void OnUnlockInput(){
		CoreModalControl.Instance.SetLock (true);
	}	
	protected void OnlockInput(){
		CoreModalControl.Instance.SetLock (false);
	}	
	protected void OnlockInputAlt(){
		CoreModalControl.Instance.SetLockAlt ();
	}

	protected void ActiveModalGameObject(){
		CoreModalControl.Instance.ActiveModal (gameObject);
	}


	/* ウィンドウへのRecttransformの管理 */

	/**
	 * @biref RectTransformの親Transformを変更する。
	 */
	public Transform SetParentObject(RectTransform tar,Transform obj)
	{
		// Returns the old parent so the caller can restore it; the rect is reset to zero anchored
		// position and unit scale. A null tar moves nothing and returns null.
		Transform re = null;
		if (tar != null) {
			re = tar.parent;
			tar.SetParent (obj);
			tar.anchoredPosition = Vector2.zero;
			tar.localScale = Vector3.one;
		}
		return re;
	}

	#endregion


	#endregion

	public bool GetFocusActive(){
		return focusActive;
	}


	/* SelecterableTab関連 */

	public int GetSelectableTabListCount(){
		// Reports no selectable tabs: the count is 0 and every index gives null.
		return 0;
	}

	public GameObject GetSelectableTabList(int n){
		return null;
	}

	#region ICoreModalControl implementation
	public bool GetEnabled(){
		return this.enabled;
	}
	public void SetEnabled(bool e)
	{
		this.enabled = e;
	}

	public GameObject GetGameObject()
	{
		return this.gameObject;
	}

	#endregion

}
