/*
 * Shows a banner with up to two images, each named by a bundle path plus an asset name.
 * OnOpenMotion expects seven comma-separated fields: message, hold seconds, first path and name,
 * second path and name, and sound. The first image is always mounted and loaded. The second is
 * loaded only when both of its fields are non-empty, and img2Flg then also gates its fades.
 * Instead of awaiting tweens, ShowMotion waits real-time seconds equal to each tween's duration
 * before moving on and finally hiding the panel.
 */
using CoreSystem.SoundManager;
using CoreSystem;
using CoreSystem.Expander;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class InfoCut4View : ViewBase, IInformationCutin
{
	[SerializeField, SetComponent("this")]
	private GameObject _Panel;

	[SerializeField, SetComponent("Text")]
	private ValueControl _Text;

	[SerializeField, SetComponent("Image")]
	private Image _Image;

	[SerializeField, SetComponent("Image2")]
	private Image _Image2;

	private void Awake()
	{
		this._Panel.SetActive(false);
		_Image.color = new Color(1, 1, 1, 0);
		_Image2.color = new Color(1, 1, 1, 0);
		_Panel.GetComponent<RectTransform>().sizeDelta = new Vector2(1280f, 0f);
	}

	private void Start()
	{
	}

	public IEnumerator OnOpenMotion(string txt)
	{
		// Fewer than seven fields throws on indexing before any display happens.
		string[] properties = CoreSystem.CoreMonoBehaviour.GetParse(txt, ',');
		yield return this.ShowMotion(properties[0], float.Parse(properties[1], System.Globalization.CultureInfo.InvariantCulture), properties[2], properties[3], properties[4], properties[5], properties[6]);
	}

	private IEnumerator ShowMotion(string txt, float tm, string imgfp, string imgfn, string imgfp2, string imgfn2, string snd)
	{
		_Text.text = txt;
		yield return AssetLoad.AssetBundleMount(imgfp);
		_Image.sprite = AssetLoad.Load<Sprite>(imgfp, imgfp, imgfn);
		_Image.SetNativeSize();
		// With either second-image field empty, _Image2 keeps its old sprite but stays
		// transparent, since Awake and every previous close leave its alpha at 0.
		bool img2Flg = !string.IsNullOrEmpty(imgfp2) && !string.IsNullOrEmpty(imgfn2);
		if (img2Flg)
		{
			yield return AssetLoad.AssetBundleMount(imgfp2);
			_Image2.sprite = AssetLoad.Load<Sprite>(imgfp2, imgfp2, imgfn2);
			_Image2.SetNativeSize();
		}
		if (!string.IsNullOrEmpty(snd))
		{
			// The sound goes to PlaySystem by name, with no mount step first.
			SoundManager5.Instance.PlaySystem(snd);
		}
		_Panel.SetActive(true);
		_Image.DOFade(1f, 0.3f);
		if (img2Flg)
		{
			_Image2.DOFade(1f, 0.3f);
		}
		_Panel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1280, 150), 0.3f);
		// The 0.3 s real-time wait matches the grow tween's duration; the tween itself is not
		// awaited.
		yield return new WaitForSecondsRealtime(0.3f);
		yield return new WaitForSecondsSkip(tm, null, null);
		_Image.DOFade(0f, 0.2f);
		if (img2Flg)
		{
			_Image2.DOFade(0f, 0.2f);
		}
		_Panel.GetComponent<RectTransform>().DOSizeDelta(new Vector2(1280, 0), 0.2f);
		yield return new WaitForSecondsRealtime(0.2f);
		_Panel.SetActive(false);
	}

	public override void SetInitialize(object obj)
	{
	}

	public override void DrawUpdate()
	{
	}
}
