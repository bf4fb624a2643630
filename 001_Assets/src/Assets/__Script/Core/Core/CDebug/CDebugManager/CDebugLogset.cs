using UnityEngine;

/// <summary>
/// ログのカテゴリ（タグ名・表示色・書式）
/// </summary>
public class CDebugLogset {

	/// タグ名
	public readonly string name;
	/// リッチテキストの色 (#rrggbbaa)
	public readonly string color;
	/// 引数を並べる書式 (null なら呼び出し側の書式のみ)
	public readonly string format;

	public CDebugLogset(string name, string color) : this(name, color, null) {
	}

	public CDebugLogset(string name, string color, string format) {
		this.name = name;
		this.color = color;
		this.format = format;
	}
}
