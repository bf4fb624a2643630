/*
 * Option values for the adventure system. Members marked DataMember are saved through data
 * contracts; IgnoreDataMember strings are fixed prefixes and folder names that are not saved. The
 * constructor applies the defaults from ResetValue.
 */
using System.Runtime.Serialization;
using CoreSystem;

// データ保存用オプションデータ
[DataContract]
public class AdvOptionDataSet : IOptionDataSetBase
{

    [DataMember]
	public float	windowAlpha;

	[DataMember]
	//オート・スキップモード
	public bool	skipModeType;

	[DataMember]
	//オート・スキップモードで色を無視
	public bool	skipModeColor;

	[DataMember]
	//選択肢を飛ばして次の行へ
	public bool	skipModeSelect;

	[DataMember]
	//シーン切り替えでスキップ解除
	public bool	skipModeScene;

	[DataMember]
	//オートモード時のスクリーン切り替え時間
	public float	autoModeTime;

    /// <summary>
    /// The initializer matches the value ResetValue sets.
    /// </summary>
    [DataMember]
	public float	textSpeeds = 10.0f;

//---
	// 会話スキップ・バックログ・音声カット
	[IgnoreDataMember]
	public string sceneSkipSaveS = "S_";
	[IgnoreDataMember]
    public string sceneSkipSaveH = "H_";

	[IgnoreDataMember]
    public string sceneSkipTag = "@_ex";

	[DataMember]
    public bool backVoiceEnable;
    [DataMember]
    public bool VoiceCutEnable;
    [DataMember]
    public bool MoveActionEnable;
  	[DataMember]
    public bool skipSwap;

    /// <summary>
    /// Not saved; fixed prefixes for image names.
    /// </summary>
    [IgnoreDataMember]
    public string[] savedImageDir = {"cg_","cx_"};

    [IgnoreDataMember]
    public string loadDataDir = "scenario";

	[DataMember]
	//会話スキップ・会話履歴・音声カット・マウスの移動による演出無視
    public bool sceneJump;

	[DataMember]
    public int sceneSkipS;

	[DataMember]
    public int sceneSkipH;

	[DataMember]
    public bool sceneSkipT;

	[DataMember]
	//スキップ実行時バックログ記録を行わないかどうか
    public int backLogMode;

	public AdvOptionDataSet () {
		ResetValue();
	}

	/// <summary>
	/// Restores defaults for the saved members only; the IgnoreDataMember strings keep their
	/// initial values.
	/// </summary>
	public void ResetValue()
	{
		windowAlpha = 1.0f;
		skipModeType = false;
		skipModeColor = true;
		skipModeSelect = false;
		skipModeScene = true;
		autoModeTime = 2.0f;

		textSpeeds = 10.0f;

		backVoiceEnable = true;
    	VoiceCutEnable = true;
    	MoveActionEnable = true;
    	skipSwap = true;
    	sceneJump = false;
    	sceneSkipS = 0;
    	sceneSkipH = 0;
    	sceneSkipT = false;
    	backLogMode = 0;
	}

	public void ClearSwitch()
	{
		
	}
}
