/// <summary>
/// Fills the detail box of the save/load screen from a SetData array of slot number, save entry or
/// null, and a flag. For an empty slot it shows dash placeholders, the no-save title and a black
/// image, and hides the progress panel. For a filled slot it shows save time, play time, name and
/// the decoded thumbnail. When the control's InfoEnable is on, SetDataPanel also fills the progress
/// panel. The thumbnail texture it creates is destroyed on each refresh and in Hide.
/// </summary>
public class SaveloadInfoHandler : StatusHandlerBase
{
  [UnityEngine.SerializeField]
  private SaveLoadControl _saveLoadControl;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("TextIndex")]
	private CoreSystem.Expander.ValueControl _TextIndex;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("TextDate")]
	private CoreSystem.Expander.ValueControl _TextDate;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("TextTime")]
	private CoreSystem.Expander.ValueControl _TextTime;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("TextTitle")]
	private CoreSystem.Expander.ValueControl _TextTitle;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/TextMemo")]
	private CoreSystem.Expander.ValueControl _TextMemo;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/SnapImage")]
	private UnityEngine.UI.RawImage _SnapImage;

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
	[CoreSystem.SetComponent("panel/resource{0}", 4)]
	private CoreSystem.Expander.ValueControl[] _resource;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/law")]
	private CoreSystem.Expander.ValueControl _law;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/chaos")]
	private CoreSystem.Expander.ValueControl _chaos;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/ruin")]
	private CoreSystem.Expander.ValueControl _ruin;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel/missionText")]
	private CoreSystem.Expander.ValueControl _missionText;

	[UnityEngine.SerializeField]
	[CoreSystem.SetComponent("panel")]
	private UnityEngine.GameObject _panel;

	private int _number;

	public void Hide()
	{
		// Frees the thumbnail texture created by the latest SetData.
		UnityEngine.Object.Destroy(_SnapImage.texture);
	}

	public override void SetData(params object[] obj) {
		_number = (int)obj[0];
		CoreSystem.GameDatas.SaveLoadAttach data = (CoreSystem.GameDatas.SaveLoadAttach)obj[1];
		bool isNew = (bool)obj[2];

		// Unlike the slot buttons, the quick-save label here is on one line.
		_TextIndex.text = (_number == 0) ? "Quick Save" : $"No. {_number}";

		// The previous thumbnail is destroyed before a new one may be created, so repeated
		// refreshes do not keep old textures alive.
		UnityEngine.Object.Destroy(_SnapImage.texture);
		if (data == null) 
		{
			_TextDate.text = "----/--/-- --:--:--";
			_TextTime.text = "-:--:--";
			_TextMemo.text = "";
			_TextTitle.text = CoreSystem.TextResource.Get("system_saveload", "nosave", false);
			_SnapImage.color = UnityEngine.Color.black;
			_SnapImage.texture = null;
			// Stage values are zeroed so a filled slot shown earlier leaves no stale progress.
			_Stage.value1 = 0;
			_Stage.min1 = 0;
			_panel.SetActive(false);
		}
		else
		{
			UserSavedataAttach usda = (UserSavedataAttach)data.datas;

			_TextDate.text = $"{usda.saveTime}";
			System.TimeSpan ts = new System.TimeSpan(usda.playTime);
			// Play-time ticks become hours:minutes:seconds with days folded in, so 2 days 1 h
			// shows 49:00:00.
			_TextTime.text = $"{ts.Days * 24 + ts.Hours}:{ts.Minutes:00}:{ts.Seconds:00}";
			_TextTitle.text = $"{usda.name}";

			if (data.image != null && data.image.Length > 0) 
			{
				// LoadImage resizes the 0x0 texture to the decoded image; an empty or missing byte
				// array leaves the image black instead.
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
				// Must follow the title assignment above, because SetDataPanel prefixes the
				// chapter to the current title text.
				SetDataPanel(usda.values);
				_panel.SetActive(true);
			}
			else
			{
				_panel.SetActive(false);
			}
		}
	}

	public void SetDataPanel(DataFlagSetBf kv)
	{
		// Stage is progress / 10 and sub-stage is progress % 10, so 52 shows stage 5, sub-stage 2;
		// a missing value gives 0 and 0.
		int progress = (int)UnityEngine.Mathf.Floor(kv.GetValue<int>("progress", 0) / 10.0f);
		int sProgress = kv.GetValue<int>("progress", 0) % 10;

		_Stage.value1 = progress;
		_Stage.min1 = sProgress;

		_Clear.value1 = kv.GetValue<int>("clear", 0);
		string key = "dif" + kv.GetValue<string>("difficulty", "");
		// The text key is "dif" plus the stored difficulty string; a difficulty2 above zero
		// appends a star and the number.
		_Def.text = CoreSystem.TextResource.Get("scene_gamesetting", key, false);
		if (kv.GetValue<int>("difficulty2", 0) > 0)
		{
			_Def.text += $"★{kv.GetValue<int>("difficulty2", 0)}";
		}

		int chapter = kv.GetValue<int>("chapter", 0);
		// Chapter 0 or a missing value selects the chapter0 label; positive chapters are formatted
		// into chapterxx.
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
