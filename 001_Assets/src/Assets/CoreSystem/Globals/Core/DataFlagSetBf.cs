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
		_values = (d != null && d._values != null) ? new Dictionary<string, string>(d._values) : new Dictionary<string, string>();
	}

	/// <summary>
	/// 値を取得。無いとき・型に直せないときは defaultValue
	/// </summary>
	public T GetValue<T>(string key, T defaultValue) {
		string s;
		if (key == null || _values == null || !_values.TryGetValue(key, out s) || s == null) {
			return defaultValue;
		}
		try {
			Type t = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
			if (t == typeof(string)) {
				return (T)(object)s;
			}
			if (t.IsEnum) {
				return (T)Enum.Parse(t, s);
			}
			return (T)Convert.ChangeType(s, t, CultureInfo.InvariantCulture);
		}
		catch (Exception) {
			return defaultValue;
		}
	}

	/// <summary>
	/// 値を設定
	/// </summary>
	public void SetValue<T>(string key, T value) {
		if (_values == null) {
			_values = new Dictionary<string, string>();
		}
		_values[key] = value == null ? null : Convert.ToString(value, CultureInfo.InvariantCulture);
	}
}
