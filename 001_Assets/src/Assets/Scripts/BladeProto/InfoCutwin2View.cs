/*
 * Shows a dialogue window that steps through lines. OnOpenMotion trims trailing commas and splits
 * on ',', giving a background texture, face sprite and speaker name, then one entry per line from
 * index 3. Each of the first three is hidden when empty or "null". The whole window fades in
 * through the CanvasGroup, each line is shown in turn with its optional sound, and after the last
 * line the window fades out and is hidden.
 */
using CoreSystem.SoundManager;
using CoreSystem;
using CoreSystem.Expander;
using DG.Tweening;
using System.Collections;
using UnityEngine.UI;
using UnityEngine;

public class InfoCutwin2View : ViewBase, IInformationCutin
{

	[SerializeField, SetComponent("this")]
	private GameObject _Panel;

	[SerializeField, SetComponent("this")]
	private CanvasGroup _CanvasGroup;

	[SerializeField, SetComponent("Text")]
	private ValueControl _Text;

	[SerializeField, SetComponent("NameSize/NameImage/Name")]
	private Text _Name;

	[SerializeField, SetComponent("NameSize")]
	private GameObject _NameSize;

	[SerializeField, SetComponent("RawImage")]
	private RawImage _Image;

    [SerializeField, SetComponent("FaceImage")]
    private Image _faceImage;
  
    private void Awake()
	{
		this._Panel.SetActive(false);
		_Name.text = "";
		_Text.text = "";
		_CanvasGroup.alpha = 0;
	}

	private void Start()
	{
	}

	public IEnumerator OnOpenMotion(string txt)
	{
		// Trimming first drops empty trailing entries: "bg,face,Ann,Hi:,Bye:,," gives five fields,
		// so the loop runs for two lines.
		string[] property = txt.TrimEnd(',').Split(',');
		yield return this.ShowMotion(property);
	}

	private IEnumerator ShowMotion(string[] txt)
	{
		if (!string.IsNullOrEmpty(txt[0]) && txt[0] != "null")
		{
            _Image.texture = AssetLoad.Resource<Texture2D>(txt[0]);
            _Image.gameObject.SetActive(true);
        }
        else
        {
            _Image.gameObject.SetActive(false);
        }
        if (!string.IsNullOrEmpty(txt[1]) && txt[1] != "null")
        {
			_faceImage.sprite = AssetLoad.Resource<Sprite>(txt[1]);
            _faceImage.gameObject.SetActive(true);
        }
        else
        {
            _faceImage.gameObject.SetActive(false);
        }


        if (!string.IsNullOrEmpty(txt[2]) && txt[2] != "null")
		{
			_Name.text = txt[2];
			_NameSize.SetActive(true);
		}
		else
		{
			_NameSize.SetActive(false);
		}
		// Resetting alpha before activation makes the fade-in always start from fully transparent.
		_CanvasGroup.alpha = 0;
		_Panel.SetActive(true);
		DOTweenModuleUI.DOFade(_CanvasGroup, 1f, 0.3f);
		yield return new WaitForSecondsRealtime(0.3f);
		for (int i = 3; i < txt.Length; i++)
		{
			// Each line entry is text and sound separated by ':'; an empty sound part plays
			// nothing.
			string[] val = CoreSystem.CoreMonoBehaviour.GetParse(txt[i], ':');
			if (!string.IsNullOrEmpty(val[1]))
			{
				SoundManager5.Instance.PlaySystem(val[1]);
			}
			// ';' marks a line break and a trailing ';' is dropped: "Hi;there;" becomes
			// "Hi\nthere".
			string text = val[0].TrimEnd(';').Replace(';', '\n');
			int length = text.Length;
			_Text.text = text;
			// The one-frame yield makes the wait begin on the next frame, after the new text has
			// been set.
			yield return null;
			yield return new WaitForSecondsSkip(-1, null, null);
		}
		DOTweenModuleUI.DOFade(_CanvasGroup, 0f, 0.2f);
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
