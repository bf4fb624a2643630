/// <summary>
/// ログのカテゴリ（タグ名・表示色）
/// </summary>
public class CDebugLogset {

	/// タグ名
	public readonly string name;
	/// リッチテキストの色 (#rrggbbaa)
	public readonly string color;

	public CDebugLogset(string name, string color) : this(name, color, null) {
	}

	/// <summary>
	/// The fields are readonly, so a category's tag and color are fixed once built and can be
	/// shared as statics, as CDebug does.
	/// </summary>
	public CDebugLogset(string name, string color, string format) {
		this.name = name;
		this.color = color;
	}
}
