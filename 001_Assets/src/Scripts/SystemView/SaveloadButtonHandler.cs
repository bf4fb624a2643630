/// <summary>
/// Fills one slot button of the save/load list from a four-element SetData array: slot number, save
/// entry or null, new flag and mode. An empty slot gets the placeholder look from DataDrawInit with
/// its details hidden. A filled slot shows name, save time, play time and a thumbnail decoded from
/// the stored image bytes. When the control's InfoEnable is on, it also shows a progress panel
/// filled by SetDataPanel. The thumbnail texture is destroyed on each refresh and in Hide.
/// </summary>
public class SaveloadButtonHandler : StatusHandlerBase
{
  [UnityEngine.SerializeField]
  private SaveLoadControl _saveLoadControl;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("TextIndex")]
	private CoreSystem.Expander.ValueControl _TextIndex;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("TextTitle")]
	private CoreSystem.Expander.ValueControl _TextTitle;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("TextDate")]
	private CoreSystem.Expander.ValueControl _TextDate;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("TextTime")]
	private CoreSystem.Expander.ValueControl _TextTime;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("NewImage")]
	private UnityEngine.UI.Image _NewImage;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("RawImage")]
	private UnityEngine.UI.RawImage _SnapImage;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("DeleteButton")]
	private UnityEngine.GameObject _DeleteButton;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/Stage")]
	private CoreSystem.Expander.ValueControl _Stage;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/Turn")]
	private CoreSystem.Expander.ValueControl _Turn;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/Turn/day")]
	private UnityEngine.UI.Image _Day;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/Turn/week")]
	private UnityEngine.UI.Image _week;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/Clear")]
	private CoreSystem.Expander.ValueControl _Clear;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/Def")]
	private CoreSystem.Expander.ValueControl _Def;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel")]
	private UnityEngine.GameObject _panel;

	private int m_number;

	private void Awake() {
	}

	public void Hide() {
		UnityEngine.Object.Destroy(_SnapImage.texture);
	}

	public void DataDrawInit(int n) {
		// Slot 0 is labelled as the quick save; other slots show their number.
		_TextIndex.text = (n == 0) ? "Quick\nSave" : $"No. {n}";
		_TextTitle.color = UnityEngine.Color.gray;
		_TextTitle.text = CoreSystem.TextResource.Get("system_saveload", "nosave", false);
		_NewImage.enabled = false;
		_SnapImage.color = UnityEngine.Color.black;
		_SnapImage.texture = null;
	}

	public override void SetData(params object[] obj) 
	{
		m_number = (int)obj[0];
		CoreSystem.GameDatas.SaveLoadAttach data = (CoreSystem.GameDatas.SaveLoadAttach)obj[1];
		bool isNew = (bool)obj[2];
		SaveLoadControl.ModeType m = (SaveLoadControl.ModeType)obj[3];

		// Each call may create a new thumbnail texture, so the previous one is destroyed first
		// rather than left alive.
		UnityEngine.Object.Destroy(_SnapImage.texture);
		bool hasData = false;
		if (data == null)
		{
			DataDrawInit(m_number);

			_panel.SetActive(false);
			_TextDate.gameObject.SetActive(false);
			_TextTime.gameObject.SetActive(false);
		}
		else
		{
			// The entry payload is cast to UserSavedataAttach; any other type makes the cast
			// throw.
			UserSavedataAttach usda = (UserSavedataAttach)data.datas;

			_TextIndex.text = (m_number == 0) ? "Quick\nSave" : $"No. {m_number}";
			_TextDate.text = $"{usda.saveTime}";
			_TextDate.gameObject.SetActive(true);
			System.TimeSpan ts = new System.TimeSpan(usda.playTime);
			// Days fold into hours, so 30 h 5 min 9 s displays as 30:05:09.
			_TextTime.text = $"{ts.Days * 24 + ts.Hours}:{ts.Minutes:00}:{ts.Seconds:00}";
			_TextTime.gameObject.SetActive(true);
			_TextTitle.color = UnityEngine.Color.white;
			_TextTitle.text = $"{usda.name}";
			_NewImage.enabled = isNew;
			if (data.image != null && data.image.Length > 0)
			{
				// A 0x0 texture is enough, since LoadImage resizes it to the encoded image in
				// data.image.
				UnityEngine.Texture2D photoTexture = new UnityEngine.Texture2D(0, 0, UnityEngine.TextureFormat.RGB24, false);
				UnityEngine.ImageConversion.LoadImage(photoTexture, data.image);
				photoTexture.Apply();

				_SnapImage.texture = photoTexture;
				_SnapImage.color = UnityEngine.Color.white;
			}
			else
			{
				_SnapImage.texture = null;
				_SnapImage.color = UnityEngine.Color.black;
			}
			if (_saveLoadControl.InfoEnable)
			{
				// SetDataPanel prefixes the chapter to the title, so it has to run after the name
				// is written above.
				SetDataPanel(usda.values);
				_panel.SetActive(true);
			}
			else
			{
				_panel.SetActive(false);
			}

			hasData = true;
		}
		// Delete is offered only for filled slots; a button without a delete object skips this.
		if (_DeleteButton != null)
		{
			_DeleteButton.SetActive(hasData);
		}
	}

	public void SetDataPanel(DataFlagSetBf kv)
	{
		// progress packs stage and sub-stage: 37 gives stage 3 and sub-stage 7, and a missing
		// value gives 0 and 0.
		int progress = (int)UnityEngine.Mathf.Floor(kv.GetValue<int>("progress", 0) / 10.0f);
		int sProgress = kv.GetValue<int>("progress", 0) % 10;

		_Stage.value1 = progress;
		_Stage.min1 = sProgress;

		_Clear.value1 = kv.GetValue<int>("clear", 0);
		// The difficulty text comes from the key "dif" plus the stored difficulty; a positive
		// difficulty2 adds a star and its number, as ★2.
		string key = "dif" + kv.GetValue<string>("difficulty", "");
		_Def.text = CoreSystem.TextResource.Get("scene_gamesetting", key, false);
		if (kv.GetValue<int>("difficulty2", 0) > 0)
		{
			_Def.text += $"★{kv.GetValue<int>("difficulty2", 0)}";
		}

		int chapter = kv.GetValue<int>("chapter", 0);
		// A positive chapter is formatted into chapterxx; zero or a missing value uses the
		// chapter0 text.
		if (chapter > 0)
		{
		  _TextTitle.text = string.Format(CoreSystem.TextResource.Get("system_saveload", "chapterxx", false), chapter) + " " + _TextTitle.text;
		} 
		else
		{
		  _TextTitle.text = CoreSystem.TextResource.Get("system_saveload", "chapter0", false) + " " + _TextTitle.text;
		}
	}
}
