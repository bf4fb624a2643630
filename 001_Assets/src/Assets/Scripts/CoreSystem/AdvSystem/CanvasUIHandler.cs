/*
 * CanvasUIHandler
 * 
 * for ADV system
 * メッセージウィンドウ用
 * ボタン表示制御用
 */

using UnityEngine;

using CoreSystem.Expander;

namespace CoreSystem.AdvSystem
{
    /// <summary>
    /// Binds the message window's control and system buttons through SetComponent paths relative to
    /// this object. Start enables or disables save and load from the current ADV state, and
    /// SetModes switches button availability for each message state.
    /// </summary>
    public class CanvasUIHandler : CoreMonoBehaviour
	{
		//--------------------+------------------------------
		// member/bind

		[SetComponent("ControlButton/SkipButton")]
		public ButtonExpander SkipButton;
		[SetComponent("ControlButton/AutoButton")]
		public ButtonExpander AutoButton;
		[SetComponent("ControlButton/JumpButton")]
		public ButtonExpander JumpButton;
		
		[SerializeField, SetComponent("ControlButton")]
        CanvasGroup m_ControlButtons = null;
		[SerializeField, SetComponent("SystemButton")]
		CanvasGroup m_SystemButtons = null;

		[SerializeField, SetComponent("SystemButton/SaveButton")]
		ButtonExpander m_SaveButton = null;
		/// <summary>
		/// Bound to the same path as JumpButton, so both fields point at the jump button; Start
		/// uses this one to set whether it can be pressed.
		/// </summary>
		[SerializeField, SetComponent("ControlButton/JumpButton")]
		ButtonExpander _ControlButton = null;
		[SerializeField, SetComponent("SystemButton/LoadButton")]
		ButtonExpander m_LoadButton = null;

		[SerializeField, SetComponent("SystemButton/QSaveButton")]
		ButtonExpander m_QSaveButton = null;
		[SerializeField, SetComponent("SystemButton/QLoadButton")]
		ButtonExpander m_QLoadButton = null;
		
		[SerializeField, SetComponent("SystemButton/PageButton")]
		ButtonExpander _PageButton = null;

		[SerializeField, SetComponent("SystemButton/WindowOffButton")]
		ButtonExpander _WindowOffButton = null;

		//--------------------+------------------------------
		// member

		public enum ModeType {
            Text,
			Skip,
			Auto,
			Select,
			Wait,
			None
        }
		public ModeType mode;
				
		//--------------------+------------------------------

		// リセット
		public void selectReset()
		{
		}
			
		//--------------------+------------------------------

		void Awake()
		{
		}

		// Use this for initialization
		void Start () {
			// Saving, loading, quick save/load and the jump button are disabled in master or extra
			// mode and in recollection mode, and enabled otherwise. SetLabel receives the same
			// flag. GameDataSaveSet.Instance must already hold advDataControlUser when Start runs.
			bool _sw = true;
			switch(GameDataSaveSet.Instance.advDataControlUser.advMode)
			{
			case AdvMode.master:
			case AdvMode.extra: _sw = false;break;
			}

			// ラベルセーブ/ロードに変更
			if (GameDataSaveSet.Instance.advDataControlUser.RecollectionMode)
			{
				_sw = false;
			}

			_ControlButton.SetInteractable(_sw);

			m_SaveButton.SetLabel(_sw);
			m_SaveButton.SetInteractable(_sw);

			m_LoadButton.SetLabel(_sw);
			m_LoadButton.SetInteractable(_sw);

			m_QSaveButton.SetLabel(_sw);
			m_QSaveButton.SetInteractable(_sw);
			
			m_QLoadButton.SetLabel(_sw);
			m_QLoadButton.SetInteractable(_sw);
		}
		
		// Update is called once per frame
		void Update () {
		}

		// スキップチェックが変更された場合
		public void SetSkipCheck(bool b)
		{
			// Acts only when the state changes, so repeated calls with the same value do nothing.
			if(SkipButton.IsCheck != b)
			SkipButton.SetActiveCheck(b);
		}

		// オートチェックが変更された場合
		public void SetAutoCheck(bool b)
		{
			if(AutoButton.IsCheck != b)
			{
				AutoButton.SetActiveCheck(b);
				// While auto is checked the button's target is disabled, and unchecking enables it
				// again.
				AutoButton.ButtonTarget.enabled = !b;
			}
		}

		// ジャンプチェックが変更された場合
		public void SetJumpCheck(bool b)
		{
			if(JumpButton.IsCheck != b)
			{
				JumpButton.SetActiveCheck(b);
			}
		}

		//--------------------+------------------------------

		// メッセージ送り待ち状態に
		public void SetModes(ModeType m)
		{
			// Every state sets the same five controls, so switching modes leaves no leftovers.
			// None turns everything off and hides the page button. Text keeps both groups off but
			// shows the page button and allows hiding the window. Wait enables everything. A value
			// outside the enum only stores mode.
			mode = m;
			switch (mode)
			{
			case ModeType.None:
				m_ControlButtons.interactable = false;
				m_ControlButtons.blocksRaycasts = false;
				m_SystemButtons.interactable = false;
				m_SystemButtons.blocksRaycasts = false;
				_PageButton.gameObject.SetActive(false);
				_WindowOffButton.interactable = false;
				break;
			case ModeType.Text:
				m_ControlButtons.interactable = false;
				m_ControlButtons.blocksRaycasts = false;
				m_SystemButtons.interactable = false;
				m_SystemButtons.blocksRaycasts = false;
				_PageButton.gameObject.SetActive(true);
				_WindowOffButton.interactable = true;
				break;
			case ModeType.Wait:
				m_ControlButtons.interactable = true;
				m_ControlButtons.blocksRaycasts = true;
				m_SystemButtons.interactable = true;
				m_SystemButtons.blocksRaycasts = true;
				_PageButton.gameObject.SetActive(true);
				_WindowOffButton.interactable = true;
				break;
			case ModeType.Skip:
				m_ControlButtons.interactable = true;
                // In Skip and Auto the control group stays interactable but stops receiving
                // raycasts, so clicks do not reach those buttons; system buttons and window hiding
                // are off.
                m_ControlButtons.blocksRaycasts = false;
                m_SystemButtons.interactable = false;
                m_SystemButtons.blocksRaycasts = false;
				_PageButton.gameObject.SetActive(true);
				_WindowOffButton.interactable = false;
				break;
			case ModeType.Auto:
				m_ControlButtons.interactable = true;
                m_ControlButtons.blocksRaycasts = false;
                m_SystemButtons.interactable = false;
                m_SystemButtons.blocksRaycasts = false;
				_PageButton.gameObject.SetActive(true);
				_WindowOffButton.interactable = false;
				break;
			// Select is the reverse of Skip: control buttons are off and system buttons are on.
			case ModeType.Select:
				m_ControlButtons.interactable = false;
                m_ControlButtons.blocksRaycasts = false;
                m_SystemButtons.interactable = true;
                m_SystemButtons.blocksRaycasts = true;
				_PageButton.gameObject.SetActive(false);
				// メッセージウィンドウがランダムだとボタン位置が分からないので除外
				_WindowOffButton.interactable = false;
				break;
			}
		}

		//--------------------+------------------------------
	}
}
