/*
 * Static logger that puts a colored category tag in front of each message and writes it to the
 * Unity console. Categories are CDebugLogset values, and the debug settings are loaded once and
 * then cached.
 */
using UnityEngine;

/// <summary>
/// カテゴリ別・色付きのログ出力 (UnityEngine.Debug へ出す)
/// カテゴリは CDEnum のもの
/// </summary>
public static class CDebug {

	/// <summary>
	/// Both system categories use the tag SYS and differ only in color.
	/// </summary>
	static readonly CDebugLogset SYS = new CDebugLogset("SYS", "#00ffffff");
	static readonly CDebugLogset SYSERROR = new CDebugLogset("SYS", "#ff0000ff");

	static CDebugSetting _setting;

	/// <summary>
	/// デバッグ設定 (Resources/CDebugSetting、無ければ既定値)
	/// </summary>
	public static CDebugSetting GetSetting() {
		// Loaded on the first call; when Resources has no CDebugSetting, a new instance with
		// default values is created, so this never returns null.
		if (_setting == null) {
			_setting = Resources.Load<CDebugSetting>("CDebugSetting");
			if (_setting == null) {
				_setting = ScriptableObject.CreateInstance<CDebugSetting>();
			}
		}
		return _setting;
	}

	/// システムログ
	public static void Sys(string fmt, params object[] args) {
		UnityEngine.Debug.Log(Message(SYS, fmt, args));
	}

	/// システムエラー
	public static void SysError(string fmt, params object[] args) {
		UnityEngine.Debug.LogError(Message(SYSERROR, fmt, args));
	}

	/// カテゴリ付きログ
	public static void Logx(CDebugLogset set, string fmt, params object[] args) {
		UnityEngine.Debug.Log(Message(set, fmt, args));
	}

	/// カテゴリ無し(LOG)のログ
	public static void Logx(string fmt, params object[] args) {
		Logx(CDEnum.LOG, fmt, args);
	}

	/// <summary>
	/// "[TAG] 本文" を組み立てる。引数が無ければ fmt をそのまま出す
	/// </summary>
	static string Message(CDebugLogset set, string fmt, object[] args) {
		// With no args, fmt is used as it is, so braces in plain text are not parsed; Sys("a {0}",
		// 1) gives "[SYS] a 1" with the tag colored.
		string text = args.Length == 0 ? fmt : string.Format(fmt, args);
		return "<color=" + set.color + ">[" + set.name + "]</color> " + text;
	}
}
