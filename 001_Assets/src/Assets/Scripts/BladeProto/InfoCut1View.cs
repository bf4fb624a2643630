/*
 * Shows a timed text banner. OnOpenMotion takes one comma-separated string, and ShowMotion uses
 * its first three pieces as the message, the hold time in seconds and an optional sound name. The
 * sound is mounted, loaded and played before the panel appears. The panel then grows from zero to
 * 100 units tall, holds, and shrinks back to zero height.
 */
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.SoundManager;
using DG.Tweening;
using System.Collections;
using UnityEngine;

public class InfoCut1View : ViewBase, IInformationCutin
{

	[SerializeField, SetComponent("this")]
	private GameObject _Panel;

	[SerializeField, SetComponent("Text")]
	private ValueControl _Text;

	/// <summary>
	/// Collapsing the panel to height 0 here is what lets the open tween visibly grow it from
	/// nothing.
	/// </summary>
	private void Awake()
	{
		this._Panel.SetActive(false);
		this._Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f, 0f);
	}

	private void Start()
	{
	}

	public IEnumerator OnOpenMotion(string txt)
	{
		// Invariant culture makes "1.5" parse as one and a half on any locale; fewer than three
		// pieces throws on indexing.
		string[] val = CoreSystem.CoreMonoBehaviour.GetParse(txt, ',');
		yield return this.ShowMotion(val[0], float.Parse(val[1], System.Globalization.CultureInfo.InvariantCulture), val[2]);
	}

	private IEnumerator ShowMotion(string txt, float tm, string snd)
	{
		RectTransform rt = _Panel.GetComponent<RectTransform>();
		_Text.text = txt;
		if (!string.IsNullOrEmpty(snd))
		{
			// The mount is yielded to completion before LoadToUnMount is called with the same
			// name.
			yield return AssetLoad.AssetBundleMount(snd);
			AudioClip ac = AssetLoad.LoadToUnMount<AudioClip>(snd);
			SoundManager5.Instance.PlaySystem(ac);
		}
		_Panel.SetActive(true);
		yield return rt.DOSizeDelta(new Vector2(1280, 100), 0.3f, false).WaitForCompletion();
		WaitForSecondsSkip.ResetWaitForSecondsCounter();
		yield return new WaitForSecondsSkip(tm, null, null);
		yield return rt.DOSizeDelta(new Vector2(1280, 0), 0.2f, false).WaitForCompletion();
	}

	public override void SetInitialize(object obj)
	{
	}

	public override void DrawUpdate()
	{
	}
}
