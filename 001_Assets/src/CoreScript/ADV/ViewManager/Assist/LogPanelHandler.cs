/*
 * Draws one backlog row and replays its voice on demand. SetLogView and OnDrawData fill the same
 * name, text and voice fields from a LogControlData; OnDrawData is the list callback and hides the
 * row when given null. The voice icon shows only when a voice name is set, and OnPlayVoice loads
 * that clip and plays it through SoundManager5.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CoreSystem.SoundManager;

using CoreSystem.Expander;



namespace CoreSystem.AdvSystem {
	public class LogPanelHandler : CoreMonoBehaviour, ISimpleListExpander {
		[SerializeField]
		[SetComponent("panel")]
		private GameObject _panel;
		[SerializeField]
		[SetComponent("panel/NameText")]
		private TextMeshProUGUI nametext;
		[SerializeField]
		[SetComponent("panel/Text")]
		private TextMeshProUGUI logtext;
		[SerializeField]
		[SetComponent("panel/VoiceImage")]
		private GameObject VoiceImage;

		[SerializeField]
		[SetComponent("this")]
		private Button m_panelButton;

		private string voiceName = "";
		private int voiceChannel = -1;

		private AudioClip audioClip;

		// Use this for initialization
		private void Awake()
		{

		}




		private void Start() {
		}

		// Update is called once per frame
		private void Update() {
		}

		public void SetActive(bool b) {
			this._panel.SetActive(b);
		}

		/// <summary>
		/// True gives a faint white at 10% alpha as the button's normal colour; false makes it
		/// fully transparent.
		/// </summary>
		public void SetColor(bool cl)
		{
			var cs = m_panelButton.colors;
			if (cl) cs.normalColor = new Color(1, 1, 1, 0.1f);
			else cs.normalColor = new Color(1, 1, 1, 0.0f);
			m_panelButton.colors = cs;
		}

		public void SetLogView(LogControlData ld)
		{
			nametext.text = ld.name;
			// Semicolons in log text mark line breaks.
			logtext.text = ld.text.Replace(";", "\n");
			voiceName = ld.voice;
			voiceChannel = ld.channel;
			if (VoiceImage) VoiceImage.SetActive(!string.IsNullOrEmpty(voiceName));
		}



		public void OnPlayVoice()
		{
			if (!string.IsNullOrEmpty(voiceName))
			{
				this.StartCoroutine(this.PlayVoice(voiceName, voiceChannel));
			}
		}

		private IEnumerator PlayVoice(string name, int ch)
		{
			// Only the last clip is kept: a new name mounts its bundle, loads the clip, renames it
			// to the requested name so the next comparison matches, then unmounts.
			if (audioClip == null || audioClip.name != name) {
				yield return AssetLoad.AssetBundleMount(name);
				audioClip = AssetLoad.Load<AudioClip>(name);
				audioClip.name = name;
				AssetLoad.AssetBundleUnMount(name, false);
			}
			SoundManager5.Instance.PlayVoice(audioClip, name, false, ch);
		}

		public void OnDrawData(object dat, bool en, int ix)
		{
			if (dat != null)
			{
				var llc = (LogControlData)dat;
				nametext.text = llc.name;
				logtext.text = llc.text.Replace(";", "\n");
				voiceName = llc.voice;
				voiceChannel = llc.channel;
				if (VoiceImage) VoiceImage.SetActive(!string.IsNullOrEmpty(voiceName));
			}
			_panel.SetActive(dat != null);
		}
		
	}
}
