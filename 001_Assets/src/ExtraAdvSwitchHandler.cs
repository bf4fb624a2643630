/*
 * Tracks up to five choices in a static array shared by every instance, each slot holding 0 for
 * none or 1 or 2. Draws eight buttons as pairs over the first four slots.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.SoundManager;

namespace ExtraScene
{
	public class ExtraAdvSwitchHandler : MonoBehaviour
	{
		public static int[] cset = new int[5];

		[SerializeField]
		private ButtonExpander[] _button = null;


		private void Awake()
		{
		}

		private void Start()
		{
			OnButtonUpdate();
		}

		private void Update()
		{
			
		}

		public static void ButtonReset()
		{
			for(int i=0;i<cset.Length;i++)
			{
				cset[i] = 0;
			}
		}

		

		public void OnButtonReset()
		{
		}

		public void OnButtonUpdate()
		{
			_button[0].SetActiveCheckText(cset[0] == 1);
			_button[1].SetActiveCheckText(cset[0] == 2);
			_button[2].SetActiveCheckText(cset[1] == 1);
			_button[3].SetActiveCheckText(cset[1] == 2);
			_button[4].SetActiveCheckText(cset[2] == 1);
			_button[5].SetActiveCheckText(cset[2] == 2);
			_button[6].SetActiveCheckText(cset[3] == 1);
			_button[7].SetActiveCheckText(cset[3] == 2);		
		}

		public void OnUpdate()
		{
		}
		
		
		//events
		

		public void OnSetButton(ButtonEventData e)
		{
			// Button index i maps to slot i/2 and value i%2+1, so index 5 sets slot 2 to 2.
			// Pressing the selected button clears the slot.
			int n1 = e.buttonIndex % 2 + 1;
			int n2 = e.buttonIndex / 2;
			if(cset[n2] == n1)
			{
				cset[n2] = 0;
			}
			else
			{
				cset[n2] = n1;
			}

			OnUpdate();
			OnButtonUpdate();
		}
	}
}
