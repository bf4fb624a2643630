using System;
using System.Runtime.Serialization;

/// <summary>
/// セーブ枠の添付情報（ヘッダに入り、セーブ・ロード画面に表示する）
/// ヘッダは BinaryFormatter を通るので Serializable
/// </summary>
[Serializable, DataContract]
public class UserSavedataAttach
{
	/// 保存日時
	[DataMember] public string saveTime;
	/// 合計プレイ時間 (TimeSpan の Ticks)
	[DataMember] public long playTime;
	/// セーブ名
	[DataMember] public string name;
	/// 表示用の値 (progress, clear, difficulty, difficulty2, chapter)
	[DataMember] public DataFlagSetBf values;

	public UserSavedataAttach(){
		this.saveTime = "";
		this.playTime = 0;
		this.name = "";
		this.values = new DataFlagSetBf();
	}

	public UserSavedataAttach(UserSavedataAttach d) : this(){
		if (d!=null) {
			this.saveTime = d.saveTime;
			this.playTime = d.playTime;
			this.name = d.name;
			this.values = new DataFlagSetBf(d.values);
		}
	}
}
