/*
 * Relays the skip, auto, scene-jump and scene-jump-cancel button events unchanged to the
 * AdventureControl set in the inspector; each handler calls the method of the same name, so
 * _control must be assigned before any button fires.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using CoreSystem.SoundManager;
using DG.Tweening;

using CoreSystem.Expander;

namespace CoreSystem.AdvSystem
{
	public class ControlButtonHandler : CoreMonoBehaviour
	{
		[SerializeField]
		AdventureControl _control;
		private void Start()
		{
		}

		private void Update()
		{

		}

		public void OnSkipMode(ButtonEventData e)
		{
			_control.OnSkipMode(e);
		}
		public void OnAutoMode(ButtonEventData e)
		{
			_control.OnAutoMode(e);
		}
		public void OnSceneJump(ButtonEventData e)
		{
			_control.OnSceneJump(e);
		}
		public void OnSceneJumpCancel(ButtonEventData e)
		{
			_control.OnSceneJumpCancel(e);
		}
	}
}
