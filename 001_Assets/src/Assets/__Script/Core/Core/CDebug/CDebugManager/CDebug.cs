using System;
using UnityEngine;

/// <summary>
/// カテゴリ別・色付きのログ出力 (UnityEngine.Debug へ出す)
/// カテゴリは CDEnum のもの
/// </summary>
public static class CDebug {

	/// <summary>
	/// using Debug = CDebug.Debug; で UnityEngine.Debug の代わりに置く名前
	/// </summary>
	public static class Debug {
	}

	static readonly CDebugLogset SYS = new CDebugLogset("SYS", "#00ffffff");
	static readonly CDebugLogset SYSERROR = new CDebugLogset("SYS", "#ff0000ff");

	static CDebugSetting _setting;

	/// <summary>
	/// デバッグ設定 (Resources/CDebugSetting、無ければ既定値)
	/// </summary>
	public static CDebugSetting GetSetting() {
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
		UnityEngine.Debug.Log(Message(set ?? CDEnum.LOG, fmt, args));
	}

	/// カテゴリ無し(LOG)のログ
	public static void Logx(string fmt, params object[] args) {
		Logx(CDEnum.LOG, fmt, args);
	}

	/// <summary>
	/// "[TAG] 本文" を組み立てる。書式付きのカテゴリは fmt を {0}、args を {1}.. に並べる
	/// </summary>
	static string Message(CDebugLogset set, string fmt, object[] args) {
		string text;
		if (set.format != null) {
			object[] a = new object[(args != null ? args.Length : 0) + 1];
			a[0] = fmt;
			if (args != null) Array.Copy(args, 0, a, 1, args.Length);
			text = Format(set.format, a);
		} else {
			text = Format(fmt, args);
		}
		return "<color=" + set.color + ">[" + set.name + "]</color> " + text;
	}

	// 書式の誤りでゲームを止めない
	static string Format(string fmt, object[] args) {
		if (fmt == null) fmt = "";
		if (args == null || args.Length == 0) return fmt;
		try {
			return string.Format(fmt, args);
		} catch (FormatException) {
			return fmt + " " + string.Join(", ", args);
		}
	}
}
