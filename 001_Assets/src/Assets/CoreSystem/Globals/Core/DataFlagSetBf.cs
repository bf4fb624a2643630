/*
 * Keeps flags as a string-to-string dictionary. SetValue turns any value into invariant-culture
 * text, and GetValue converts that text back to the requested type, returning the default only
 * when the key is absent.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.Serialization;

/// <summary>
/// キー→値のフラグ置き場（値は文字列で持ち、読むときに型へ直す）
/// セーブ枠の添付情報(UserSavedataAttach.values)にも入るので BinaryFormatter でも保存できる
/// </summary>
[Serializable, DataContract]
public class DataFlagSetBf
{
	[DataMember(Name = "values")]
	private Dictionary<string, string> _values;

	public DataFlagSetBf() {
		_values = new Dictionary<string, string>();
	}

	public DataFlagSetBf(DataFlagSetBf d) {
		// The pairs go into a new dictionary, so a later SetValue on either set leaves the other
		// unchanged.
		_values = new Dictionary<string, string>(d._values);
	}

	/// <summary>
	/// 値を取得。無いときは defaultValue
	/// </summary>
	public T GetValue<T>(string key, T defaultValue) {
		string s;
		if (!_values.TryGetValue(key, out s)) {
			return defaultValue;
		}
		// Invariant culture matches SetValue, so SetValue("chapter", 3) stores "3" and
		// GetValue("chapter", 0) returns 3.
		return (T)Convert.ChangeType(s, typeof(T), CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// 値を設定
	/// </summary>
	public void SetValue<T>(string key, T value) {
		_values[key] = Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
