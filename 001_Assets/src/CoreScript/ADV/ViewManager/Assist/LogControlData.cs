/*
 * Holds one backlog entry: speaker name, text, voice asset name and channel. SetData turns the
 * voice value "stop" into an empty string, so that entry shows no replayable voice.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CoreSystem.SoundManager;

using CoreSystem.Expander;

namespace CoreSystem.AdvSystem
{
	//ログの文字列
	public class LogControlData
	{
		public string text = "";
		public string voice = "";
		public string name = "";
		public int channel = -1;

		public LogControlData() { }

		public LogControlData(string nm, string tx, string vc, int ch)
		{
			this.SetData(nm, tx, vc, ch);
		}

		public void SetData(string nm, string tx, string vc, int ch)
		{
			if (vc == "stop") vc = "";
			this.text = tx;
			this.voice = vc;
			this.name = nm;
			this.channel = ch;
		}
	}
}
