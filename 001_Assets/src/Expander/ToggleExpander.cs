/*
 * Extends a Toggle through ExpanderBase and adds static helpers that switch the toggles under a
 * ToggleGroup by name, index, bool or numbered name suffix. Most helpers first call
 * SetAllTogglesOff and then turn on the first match, so a miss leaves every toggle off. Indexes
 * follow GetComponentsInChildren order, which skips inactive toggles except in SetToggleGroup(tg,
 * bool).
 */
namespace CoreSystem.Expander
{
    using System.Linq;
    using UnityEngine;
    using UnityEngine.UI;
    using UnityEngine.EventSystems;
    
    [AddComponentMenu("Core/Expander/ToggleExpander")]
    [DisallowMultipleComponent]
    [RequireComponent(typeof(Toggle))]
    public class ToggleExpander : ExpanderBase<Toggle> {
        [SerializeField] bool SetSelectOn = false;
        
        [SerializeField] protected bool m_SetUnlock = false;
        
		public bool IsToggle { get { return m_ButtonTarget.group == null; } }
		public bool isOn { 
			get { return m_ButtonTarget.isOn; } 
			set { m_ButtonTarget.isOn = value; } 
		}

		//有効
        void Update() {
			// Only grouped toggles without m_SetUnlock are kept in sync. Their enabledEvent is the
			// inverse of isOn, so the toggle that is on has enabledEvent false; the value is
			// written only when it differs.
			if(!IsToggle)
				if(!m_SetUnlock) {
	    			//もし現在の有効設定が変更されていたら
	    			if(enabledEvent != !m_ButtonTarget.isOn ) enabledEvent = !m_ButtonTarget.isOn ;
	    		}
		}
        
        public override void OnSelect(BaseEventData eventData) {
            base.OnSelect(eventData);
            
            // With SetSelectOn, moving the selection onto the toggle also turns it on.
            if(SetSelectOn) m_ButtonTarget.isOn = true;
		}
        
        /// <summary>
        /// トグルグループ名前取得
        /// </summary>
        public static Toggle GetToggle(ToggleGroup tg, string nm) {
            if(tg == null) return null;
            
            // Returns the first child toggle with exactly that object name, or null.
            return tg.GetComponentsInChildren<Toggle>().FirstOrDefault(a => a.gameObject.name == nm);
        }
        
        /// <summary>
		/// トグルグループ名前設定
		/// </summary>
        public static void SetToggleGroup(ToggleGroup tg, string nm) {
			if(tg == null) return;
			
			// Every toggle named nm is turned on and all others off, without calling
			// SetAllTogglesOff.
			foreach(var c in tg.GetComponentsInChildren<Toggle>()) {
				if(c.gameObject.name == nm) {
					c.isOn = true; Debug.Log("SetToggleGroup= "+nm);
				} else {
					c.isOn = false;
				}
			}
		}
		
		/// <summary>
		/// トグルグループbool取得
		/// </summary>
        public static bool GetToggleGroupBool(ToggleGroup tg) {
			if(tg == null) return false;
			
			// Reads the second toggle, so the group needs at least two active toggles. This pairs
			// with the bool overload of SetToggleGroup, which turns on index 1 for true.
			if(tg.GetComponentsInChildren<Toggle>()[1].isOn == true) {
				return true;
			}

			return false;
		}
		
        /// <summary>
		/// トグルグループ名前設定
		/// </summary>
        public static void SetToggleGroup(Transform tf, string ts, string nm) {
			if(tf == null) return;
			if(string.IsNullOrEmpty(ts)) return;
			
			// ts is a child path under tf, and the object found must carry a ToggleGroup.
			var t = tf.Find(ts);
			if(t == null) return;
			
			t.GetComponent<ToggleGroup>().SetAllTogglesOff();
			var ar = t.GetComponentsInChildren<Toggle>();
			Debug.Log("SetToggleGroup("+t.name+").get= "+ar.Length);
			
			foreach(var c in ar) {
				if(c.gameObject.name == nm) {
					c.isOn = true; 
					return;
				}
			}
			
			return;
		}
		
		/// <summary>
		/// トグルグループcount
		/// </summary>
        public static int GetToggle(ToggleGroup tg) {
			if(tg == null) return -1;
			
			var tgs =tg.GetComponentsInChildren<Toggle>();
			for(int i = 0; i < tgs.Length; i++) {
				// Returns the index of the first toggle that is on, or -1 when none is.
				if(tgs[i].isOn) return i;
			}

			return -1;
		}
		
        /// <summary>
		/// トグルグループcount設定
		/// </summary>
        public static void SetToggleGroup(ToggleGroup tg, int nm) {
			if(tg == null) return;
			
			tg.SetAllTogglesOff();
			
			var tgs = tg.GetComponentsInChildren<Toggle>();
			Debug.Log("SetToggleGroup("+tg.name+").get= "+tgs.Length);

			// An index at or above the count leaves all toggles off; only the upper bound is
			// checked.
			if(tgs.Length != 0 && nm < tgs.Length)
				tgs[nm].isOn = true; 
		}
		
        /// <summary>
		/// トグルグループ名前設定 "管理名_カウント数"
		/// </summary>
        public static void SetToggleGroup2(ToggleGroup tg, int nm) {
			if(tg == null) return;
			
			tg.SetAllTogglesOff();
			
			var tgs = tg.GetComponentsInChildren<Toggle>();
			Debug.Log("SetToggleGroup("+tg.name+").get= "+tgs.Length);
			
			foreach(var c in tgs) {
				var s = c.name.Split('_');
				// Each name is split on '_' and its second part parsed as an integer, so every
				// toggle checked before a match needs that form. For example, "Tab_3" matches nm
				// 3.
				if(nm == int.Parse(s[1])) {
					c.isOn = true; 
					return;
				}
			}
			
			return;
		}
        
        /// <summary>
		/// トグルグループON
		/// </summary>
        public static void SetToggleGroup(ToggleGroup tg, bool nm) {
			if(tg == null) return;
			
			tg.SetAllTogglesOff();
			
			int nc = (nm==false?0:1);
			// Inactive toggles are included here, so index 0 or 1 may be a hidden toggle.
			var tgs = tg.GetComponentsInChildren<Toggle>(true);
			if(tgs.Length != 0 && nc < tgs.Length)
				tgs[nc].isOn = true;
		}
		
		/// <summary>
		/// トグルグループ名前設定
		/// </summary>
        public static void SetToggleGroup(ToggleGroup tg, int nm, string[] str) {
			if(tg == null) return;
			
			tg.SetAllTogglesOff();
			
			foreach(var c in tg.GetComponentsInChildren<Toggle>()) {
				if(c.gameObject.name == str[nm]) {
					c.isOn = true; 
					return;
				}
			}
			
			return;
		}
        
		/// <summary>
		/// トグルグループON名前
		/// </summary>
        public static void SetToggleGroup(ToggleGroup tg, bool nm, string[] str) {
			if(tg == null) return;
			
			tg.SetAllTogglesOff();
			
			// false selects the name in str[0] and true the name in str[1].
			int nc = (nm==false?0:1);
			foreach(var c in tg.GetComponentsInChildren<Toggle>()) {
				if(c.gameObject.name == str[nc]) {
					c.isOn = true; 
					return;
				}
			}
			
			return;
		}
    }
}
