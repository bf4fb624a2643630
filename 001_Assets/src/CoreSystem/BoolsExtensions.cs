namespace GameCore {
    /// <summary>
    /// bool[] と "0101.." の文字列の相互変換（デバッグスイッチを PlayerPrefs に保存する）
    /// 長さは変換の前後で同じ
    /// </summary>
    public static class BoolsExtensions {
        /// <summary>
        /// "0101.." → bool[]  ('1' が true)
        /// </summary>
        public static bool[] ToBools(this string s) {
            bool[] r = new bool[s.Length];
            for (int i = 0; i < s.Length; i++) {
                r[i] = s[i] == '1';
            }
            return r;
        }

        /// <summary>
        /// bool[] → "0101.."
        /// </summary>
        public static string SetBools(this bool[] b) {
            char[] c = new char[b.Length];
            for (int i = 0; i < b.Length; i++) {
                c[i] = b[i] ? '1' : '0';
            }
            return new string(c);
        }
    }
}
