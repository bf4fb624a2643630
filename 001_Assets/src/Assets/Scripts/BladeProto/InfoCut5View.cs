/*
 * Shows an image banner with a separate background strip. The message, hold seconds, image name
 * and optional sound come from OnOpenMotion's comma-separated input. ShowMotion grows both the
 * panel and _back from 0 to 150 units tall together, fades the image in, holds, then reverses both
 * and hides the panel. Only the panel's tween is awaited; _back's tween runs in parallel with the
 * same duration, so both finish together.
 */
using CoreSystem.SoundManager;
using CoreSystem;
using CoreSystem.Expander;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class InfoCut5View : ViewBase, IInformationCutin
{
	[SerializeField, SetComponent("this")]
	private GameObject _Panel;

	[SerializeField, SetComponent("Text")]
	private ValueControl _Text;

	[SerializeField, SetComponent("Image")]
	private Image _Image;

	[SerializeField, SetComponent("back")]
	private Image _back;

	private void Awake()
	{
		this._Panel.SetActive(false);
		_Image.color = new Color(1, 1, 1, 0);
		// _back must start collapsed like the panel, or it would appear at its authored height
		// when the panel first activates.
		_back.GetComponent<RectTransform>().sizeDelta = new Vector2(1280,0);
		_Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f, 0f);
	}

	private void Start()
	{
	}

	public IEnumerator OnOpenMotion(string txt)
	{
		string[] val = CoreSystem.CoreMonoBehaviour.GetParse(txt, ',');
		yield return this.ShowMotion(val[0], float.Parse(val[1], System.Globalization.CultureInfo.InvariantCulture), val[2], val[3]);
	}

	private IEnumerator ShowMotion(string txt, float tm, string img, string snd)
	{
		RectTransform rt = _Panel.GetComponent<RectTransform>();
		_Text.text = txt;
		_Image.sprite = AssetLoad.Load<Sprite>(img);
		_Image.SetNativeSize();
		if (!string.IsNullOrEmpty(snd))
		{
			yield return AssetLoad.AssetBundleMount(snd);
			AudioClip ac = AssetLoad.LoadToUnMount<AudioClip>(snd);
			SoundManager5.Instance.PlaySystem(ac);
		}
		_Panel.SetActive(true);
		_Image.DOFade(1f, 0.3f);
		// Started without waiting so it moves in step with the panel tween on the next line.
		_back.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1280, 150), 0.3f, false);
		yield return rt.DOSizeDelta(new Vector2(1280, 150), 0.3f, false).WaitForCompletion();
		yield return new WaitForSecondsSkip(tm, null, null);
		_Image.DOFade(0f, 0.2f);
		// Shrinks in parallel with the panel's 0.2 s close, matching its duration.
		_back.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1280, 0), 0.2f, false);
		yield return rt.DOSizeDelta(new Vector2(1280, 0), 0.2f, false).WaitForCompletion();
		_Panel.SetActive(false);
	}

	public override void SetInitialize(object obj)
	{
	}

	public override void DrawUpdate()
	{
	}
}
