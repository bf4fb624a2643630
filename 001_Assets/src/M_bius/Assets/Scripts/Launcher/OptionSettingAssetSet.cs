/*
 * Asset holding option screen settings: which tab buttons appear, the window background sprite,
 * and named audio entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class OptionSettingAssetSet : ScriptableObject
{
	[Header("Option Setting")]
	public List<bool> buttonEnables;

	[Serializable]
	public class ValueData
	{
		public string ident = "";
		public bool enable = true;
		public AudioClip audio = null;
	}
	
	[Header("Adv Setting")]
	public Sprite windowBack;

	[Header("Audio Setting")]
	public List<ValueData> audiosets;

	/// <summary>
	/// Returns the first entry whose ident matches, or null if none does.
	/// </summary>
	public ValueData Get(string nm)
	{
		return audiosets.Find(a => a.ident == nm);
	}
}
