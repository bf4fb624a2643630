/*
 * Turns raw Input Manager axes and buttons into one-shot UnityEvent callbacks for a focused UI
 * control, polling every frame from Update. Input is read only when three things hold.
 * CoreModalControl's event system target must be enabled, its isLockInput and isKeyEnable must
 * both be true, and either m_ParentControl is the EventSystem's current selection or isKeyOver is
 * set. A press fires at most one event, because each handler checks and then sets the static
 * KeyLock. That lock is cleared only once every axis is back near zero and no key is held.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using CoreSystem;

namespace CoreSystem.Expander
{
	[AddComponentMenu("Core/Expander/Navigation/KeyExpander")]
	[DisallowMultipleComponent]
	public class KeyExpander : MonoBehaviour
	{
		public enum ClickEvent { Click, Submit, Enter }
		public bool isKeyOver = false;

		/// <summary>
		/// When set, the L and R events are read from LeftButton3/RightButton3 instead of
		/// LeftButton2/RightButton2.
		/// </summary>
		[SerializeField]
		protected bool ReverseLR = false;
		[SerializeField]
		protected GameObject m_ParentControl;
		[SerializeField]
		protected UnityEvent m_OnUpKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_OnDownKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_OnLeftKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_OnRightKey = new UnityEvent();
		/// <summary>
		/// These button events receive a ButtonEventData built from the ExpanderEventBase component
		/// on m_ParentControl at the moment of the press.
		/// </summary>
		[SerializeField]
		protected ExpanderButtonEvent m_OnSubmitKey = new ExpanderButtonEvent();
		[SerializeField]
		protected ExpanderButtonEvent m_OnHomeKey = new ExpanderButtonEvent();
		[SerializeField]
		protected ExpanderButtonEvent m_OnResetKey = new ExpanderButtonEvent();
		[SerializeField]
		protected ExpanderButtonEvent m_OnLKey = new ExpanderButtonEvent();
		[SerializeField]
		protected ExpanderButtonEvent m_OnRKey = new ExpanderButtonEvent();

		/// <summary>
		/// Second and third direction sets, driven by the Vertical2/Horizontal2 and
		/// Vertical3/Horizontal3 axes.
		/// </summary>
		[SerializeField]
		protected UnityEvent m_On2UpKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_On2DownKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_On2LeftKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_On2RightKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_On3UpKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_On3DownKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_On3LeftKey = new UnityEvent();
		[SerializeField]
		protected UnityEvent m_On3RightKey = new UnityEvent();
		public bool isKeyEnable = true;
		#region Var 
		/// <summary>
		/// Static, so a press consumed by any KeyExpander blocks every other instance until the
		/// release branch clears it.
		/// </summary>
		public static bool KeyLock = false;
		/// <summary>
		/// Press threshold. Release is judged by the narrower ±0.05 window in CheckZone, so an axis
		/// resting at, say, 0.07 neither fires again nor releases the lock.
		/// </summary>
		float KeyDeadZone = 0.1f;
		#endregion

		private void Update()
		{
			OnKeyCheck();
		}

		public void OnKeyCheck()
		{
			if (!CoreModalControl.Instance.EventSystemTarget.enabled)
			{
				return;
			}

			if ((CoreModalControl.Instance.isLockInput)&&(isKeyEnable))
			{
				// Other instances skip input entirely this frame, so only the control tied to the
				// current selection or flagged by isKeyOver reacts.
				if ((EventSystem.current.currentSelectedGameObject == m_ParentControl)||(isKeyOver))
				{
					// Checked in priority order: vertical, then horizontal, then the buttons.
					// Holding up and right together therefore fires only the up event.
					if (Input.GetAxisRaw("Vertical") > KeyDeadZone)
					{
						// While locked, return leaves the whole method, so the later groups and
						// the release branch are not reached while this input stays held.
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnUpKey.Invoke();
					}
					else if (Input.GetAxisRaw("Vertical") < -KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnDownKey.Invoke();
					}
					else if (Input.GetAxisRaw("Horizontal") < -KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnLeftKey.Invoke();
					}
					else if (Input.GetAxisRaw("Horizontal") > KeyDeadZone)
					{

						if (KeyLock) {return;}
						KeyLock = true;
						m_OnRightKey.Invoke();
					}
					else if (Input.GetButton("Submit"))
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnSubmitKey.Invoke( new ButtonEventData(m_ParentControl.GetComponent<ExpanderEventBase>()));
					}
					else if ((Input.GetButton("HomeMode")))
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnHomeKey.Invoke( new ButtonEventData(m_ParentControl.GetComponent<ExpanderEventBase>()));
					}
					else if (Input.GetButton("ResetMode"))
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnResetKey.Invoke( new ButtonEventData(m_ParentControl.GetComponent<ExpanderEventBase>()));
					}
					else if (!ReverseLR && Input.GetButton("LeftButton2"))
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnLKey.Invoke( new ButtonEventData(m_ParentControl.GetComponent<ExpanderEventBase>()));
					}
					else if (!ReverseLR && Input.GetButton("RightButton2"))
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnRKey.Invoke( new ButtonEventData(m_ParentControl.GetComponent<ExpanderEventBase>()));
					}
					else if (ReverseLR && Input.GetButton("LeftButton3"))
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnLKey.Invoke( new ButtonEventData(m_ParentControl.GetComponent<ExpanderEventBase>()));
					}
					else if (ReverseLR && Input.GetButton("RightButton3"))
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_OnRKey.Invoke( new ButtonEventData(m_ParentControl.GetComponent<ExpanderEventBase>()));
					}

					// Checked even after the first group matched, but the KeyLock set there makes
					// any match here return without firing, so one frame fires at most one event.
					if (Input.GetAxisRaw("Vertical2") > KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_On2UpKey.Invoke();
					}
					else if (Input.GetAxisRaw("Vertical2") < -KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_On2DownKey.Invoke();
					}
					else if (Input.GetAxisRaw("Horizontal2") < -KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_On2LeftKey.Invoke();
					}
					else if (Input.GetAxisRaw("Horizontal2") > KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_On2RightKey.Invoke();
					}

					// Third axis group. Its final else branch is the only place KeyLock is
					// released.
					if (Input.GetAxisRaw("Vertical3") > KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_On3UpKey.Invoke();
					}
					else if (Input.GetAxisRaw("Vertical3") < -KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_On3DownKey.Invoke();
					}
					else if (Input.GetAxisRaw("Horizontal3") < -KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_On3LeftKey.Invoke();
					}
					else if (Input.GetAxisRaw("Horizontal3") > KeyDeadZone)
					{
						if (KeyLock) {return;}
						KeyLock = true;
						m_On3RightKey.Invoke();
					}
					else if (
						(CheckZone(Input.GetAxisRaw("Vertical"))) && 
						(CheckZone(Input.GetAxisRaw("Horizontal"))) && 
						(CheckZone(Input.GetAxisRaw("Vertical2"))) && 
						(CheckZone(Input.GetAxisRaw("Horizontal2"))) && 
						(CheckZone(Input.GetAxisRaw("Vertical3"))) && 
						(CheckZone(Input.GetAxisRaw("Horizontal3"))) && 
						(!Input.anyKey)
					)
					{
						// Release needs all six axes inside ±0.05 and Input.anyKey false. Until
						// then every new press is ignored.
						KeyLock=false;
					}
				}
			}
		}

		/// <summary>
		/// True only when f lies strictly inside (-0.05, 0.05); exactly 0.05 still counts as
		/// pressed.
		/// </summary>
		public bool CheckZone(float f)
		{
			return (-0.05 < f)&&(f < 0.05);
		}

		/// <summary>
		/// Each Set stores the given event object in place of the current one, so listeners on the
		/// previous object no longer fire from this component. The matching Reset installs a new
		/// empty event, after which that key fires nothing.
		/// </summary>
		public void SetOnSubmit(ExpanderButtonEvent ev)
		{
			m_OnSubmitKey = ev;
		}

		public void ResetOnSubmit()
		{
			m_OnSubmitKey = new ExpanderButtonEvent();
		}

		public void SetOnHome(ExpanderButtonEvent ev)
		{
			m_OnHomeKey = ev;
		}

		public void ResetOnHome()
		{
			m_OnHomeKey = new ExpanderButtonEvent();
		}

		public void SetOnReset(ExpanderButtonEvent ev)
		{
			m_OnResetKey = ev;
		}

		public void ResetOnReset()
		{
			m_OnResetKey = new ExpanderButtonEvent();
		}

		public void SetOnLKey(ExpanderButtonEvent ev)
		{
			m_OnLKey = ev;
		}

		public void ResetOnLKey()
		{
			m_OnLKey = new ExpanderButtonEvent();
		}

		public void SetOnRKey(ExpanderButtonEvent ev)
		{
			m_OnRKey = ev;
		}

		public void ResetOnRKey()
		{
			m_OnRKey = new ExpanderButtonEvent();
		}

		/// <summary>
		/// Forwards the object to CoreModalControl's static ExecuteEventClick; ExecuteEventEnter
		/// below does the same for the enter helper.
		/// </summary>
		public void ExecuteEventClick(GameObject o)
		{
			CoreModalControl.ExecuteEventClick(o);
		}

		public void ExecuteEventEnter(GameObject o)
		{
			CoreModalControl.ExecuteEventEnter(o);
		}
	}
}
