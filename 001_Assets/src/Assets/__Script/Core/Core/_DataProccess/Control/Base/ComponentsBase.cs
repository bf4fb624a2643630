/*
 * Abstract MonoBehaviour base that gives UI components shortcuts to the modal controller, to the
 * saved user, system and option data, to a lazily cached SelectedEventReciever, and to the
 * FrontView at a fixed scene path. SetButtonIndex writes an index to a ButtonExpander on this
 * object or on one found by path.
 */
using UnityEngine;
using UnityEngine.UI;

using UnityEngine.EventSystems;
using DG.Tweening;
using CoreSystem;
using CoreSystem.Expander;

public abstract class ComponentsBase : CoreMonoBehaviour {

	public CoreModalControl modalControl{
		get{ return CoreModalControl.Instance; }
	}
	protected UserDataSet _userData{ 
		get{ return UserDataSetBase<UserDataSet>.Save; } 
	}
	protected CoreSystem.SystemDataSet _systemData{
		get{return CoreSystem.SystemDataSet.Save;}
	}
	protected CoreSystem.OptionDataSet _optoinData
    {
		get { return CoreSystem.OptionSaveSet.Save; } 
	}

	SelectedEventReciever _selectedEventReciever;
	public SelectedEventReciever selectedEventReciever{
		get{ 
			// The result is kept after the first non-null lookup; while the component is absent,
			// GetComponent runs again on every access.
			_selectedEventReciever = _selectedEventReciever ?? GetComponent<SelectedEventReciever>(); 
			return _selectedEventReciever;
		}
	}


	/**
	* @brief 指定のオブジェクトのインデック値を設定する
	* @param n 対象オブジェクトをフルパスで指示してください。ただし、'this'を指した場合はそのままのオブジェクトを指します。
	*/
	public void SetButtonIndex(string n,int ix){
		// A missing ButtonExpander, here or at the path, leaves everything unchanged.
		if (n == "this") {
			var bt = GetComponent<ButtonExpander>();
			if (bt != null) {
				bt.buttonIndex = ix;
			}
		}
		else
        {
			var bt = GetComponentFind<ButtonExpander>(n);
			if (bt != null)
            {
				bt.buttonIndex = ix;

			}
		}
	}

	protected FrontView _FrontView{
		get{ 
			FrontView f = null;
			// The object is found by name on every read and the result is not cached; this returns
			// null when the path or the component is absent.
			var g = GameObject.Find("CoreSystem/FrontCanvas");
			if (g != null) {
				f = g.GetComponent<FrontView>();
			}
			return f;
		}
	}
}
