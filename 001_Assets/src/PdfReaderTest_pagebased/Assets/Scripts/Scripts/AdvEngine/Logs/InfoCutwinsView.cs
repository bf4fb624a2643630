/*
 * Shows one information cut-in window. OnOpenMotion splits the comma string built by
 * InfomationTalkData into image, window offset, name and text pages, and ShowMotion applies them.
 * ShowMotion sets or hides the picture, shifts the window, shows or hides the name plate, and
 * fades in. For each page it plays an optional system sound, shows the text with a mark, and waits
 * before the next page. Then it fades out and hides the panel, and the coroutine ends so
 * InformationCutinControl.OnOpen can continue.
 */
using System.Collections;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using CoreSystem;
using SoundManager = CoreSystem.SoundManager;
using CoreSystem.Expander;
using System;

public class InfoCutwinsView : ViewBase, IInformationCutin
{

	//------------------------------------------------------------------------------------
	#region コンポーネント


	[SerializeField]
	[SetComponent("this")]
	private GameObject _Panel;
	[SerializeField]
    [SetComponent("this")]
    private CanvasGroup _CanvasGroup;

	#endregion

	//------------------------------------------------------------------------------------
	#region エディター設定データ



	[SerializeField]
    [SetComponent("windowImage")]
    private RectTransform	_windowImage;
	[SerializeField]
	[SetComponent("windowImage/Text")]
	private ValueControl	_Text;
	[SerializeField]
	[SetComponent("windowImage/NameSize/NameImage/Name")]
	private Text			_Name;
	[SerializeField]
	[SetComponent("windowImage/NameSize")]
	private GameObject		_NameSize;
	[SerializeField]
	[SetComponent("RawImage")]
	private RawImage		_Image;
	[SerializeField]
	[SetComponent("windowImage/MarkImage")]
	private GameObject	_markImage;

	#endregion

	//------------------------------------------------------------------------------------
	#region Unity基本イベント

    private void Awake()
    {

        // Starts hidden and transparent so nothing flashes before ShowMotion fades in.
        _Panel.SetActive(false);
		_markImage.SetActive( false );

		_Name.text = "";
		_Text.text = "";
		_CanvasGroup.alpha = 0;

    }

    private void Start()
    {
    }

    #endregion

    // 会話開始
    public IEnumerator OnOpenMotion(string txt)
    {
        // Trailing commas are removed so they do not become empty pages. Indexes 0–2 are read
        // directly, so at least three fields are needed; GetData writes three.
        string[] array = txt.TrimEnd(',').Split(',');

        yield return ShowMotion( array );

    }

    //会話開始
    private IEnumerator ShowMotion( string[] txt )
    {

        // "null" is the placeholder ReadData writes for an empty column.
        if (!string.IsNullOrEmpty(txt[0]) && txt[0]!="null"){
            _Image.texture = AssetLoad.Load<Texture2D>(txt[0]);
            _Image.gameObject.SetActive(true);
        }else{
            _Image.gameObject.SetActive(false);
        }

        if (!string.IsNullOrEmpty(txt[1]) && txt[1]!="null"){
            Vector2 v = Vector2Serialize.GetParse(txt[1]);
            Vector2 v1 = _windowImage.anchoredPosition;
            // The offset is added to the window's current position rather than replacing it.
            v1 += v;
            _windowImage.anchoredPosition = v1;
        }
        
        if (!string.IsNullOrEmpty(txt[2])  && txt[2]!="null")
        {
            _Name.text = txt[2];
            _NameSize.SetActive(true);
        }
        else
        {
            _NameSize.SetActive(false);
        }

        _CanvasGroup.alpha = 0;
        _Panel.SetActive(true);

		_CanvasGroup.DOFade(1,0.3f);
		yield return new WaitForSecondsRealtime(0.3f);
        
		// Fields from index 3 onward are text pages, one per loop pass.
		for (int i=3;i<txt.Length;i++){
			
			_markImage.SetActive( false );

			string[] cutSplit = txt[i].GetParse(':');
			// Text before ':' is the page and text after it is a system sound name; an empty sound
			// part plays nothing.
			if (!string.IsNullOrEmpty(cutSplit[1])) {
				SoundManager.SoundManager5.Instance.PlaySystem(cutSplit[1]);
			}

			// Example: "A;B;" becomes "A" and "B" on two lines.
			string d = cutSplit[0].TrimEnd(';').Replace(';','\n');

			_Text.text = d;
			
			// One frame passes before the mark appears.
			yield return null;

			_markImage.SetActive( true );
			yield return new WaitForSecondsSkip(-1, null, null);
		}

		_markImage.SetActive( false );

		// Fades out in 0.2 s, then waits the same time before deactivating the panel.
		_CanvasGroup.DOFade(0,0.2f);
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
