/*
 * Loads tab-separated text tables from Resources into a static map of table name, then row token,
 * then column (language), then text. Initialize resets the map and reads every TextAsset in the
 * "TextCsv" folder. Later loads merge into tables that already exist, overwriting or adding cells.
 * Get and GetList look up by table and token, using the current mode column when a row has it and
 * "jp" otherwise. Initialize must run first, since loading writes into _data without creating it.
 */
using UnityEngine;
using CoreSystem;
using System.IO;
using System.Collections.Generic;

namespace CoreSystem {
    public class TextResource {
        /// <summary>
        /// TokenData maps a row token to its row; TxetData maps a column header to the cell text.
        /// </summary>
        private class TokenData : Dictionary<string, TxetData> { }
        private class TxetData : Dictionary<string, string> { }

        /// <summary>
        /// The column name lookups prefer; rows without it fall back to "jp".
        /// </summary>
        private static string _mode;

        public static string mode { get { return _mode; } }

        private static Dictionary<string, TokenData> _data;

        public static void Initialize(string md) {
            _data = new Dictionary<string, TokenData>();
            SetMode(md);
            foreach (TextAsset t in Resources.LoadAll("TextCsv", typeof(TextAsset))) {
                LoadResource2(t);
            }
        }

        public static void SetMode(string md) {
            _mode = md;
        }

        public static void LoadResource(string fn) {
            LoadResource2(fn);
        }

        private static void LoadResource1(string fn) {
            LoadResource1(Resources.Load<TextAsset>(fn));
        }
        private static void LoadResource2(string fn) {
            LoadResource2(Resources.Load<TextAsset>(fn));
        }

        public static void LoadResource(TextAsset csv) {
            LoadResource2(csv);
        }

        private static void LoadResource1(TextAsset csv) {
            // Loads only when no table with the asset's name exists yet. The first line not
            // starting with '#' is the header, without its first cell; each later row is keyed by
            // its first cell, and missing trailing cells become "". A repeated token throws
            // ArgumentException.
            if (!_data.ContainsKey(csv.name)) {
                TokenData table = new TokenData();
                int cnt = 0;
                StringReader reader = new StringReader(csv.text);
                List<string> head = null;

                while (reader.Peek() != -1) {
                    string line = reader.ReadLine();
                    if (line.IndexOf("#") != 0) {
                        string[] cols = line.Split('\t');
                        if (head == null) {
                            head = new List<string>();
                            for (int i = 1; i < cols.Length; i++) {
                                head.Add(cols[i]);
                            }
                        }
                        else {
                            TxetData data = new TxetData();
                            for (int i = 0; i < head.Count; i++) {
                                data.Add(head[i], i + 1 < cols.Length ? cols[i + 1] : "");
                            }
                            table.Add(cols[0], data);
                        }
                        cnt++;
                    }
                }
                _data.Add(csv.name, table);
                CDebug.Logx(CDEnum.UNIT, "TextResource.LoadTextResource.loaded = {0}:{1}", csv.name, cnt);
            }
        }

        private static void LoadResource2(TextAsset csv) {
            TokenData table = new TokenData();
            string resname = csv.name;
            int cnt = 0;
            StringReader reader = new StringReader(csv.text);
            List<string> head = null;

            while (reader.Peek() != -1) {
                string line = reader.ReadLine();
                // Lines starting with '#' or a tab are skipped entirely, so they never count as
                // the header or as rows.
                if (line.IndexOf("#") != 0 && line.IndexOf("\t") != 0) {
                    string[] cols = line.Split(new string[] { "\t" }, System.StringSplitOptions.None);
                    if (head == null) {
                        head = new List<string>();
                        // The header's first cell names the table unless it contains "token", e.g.
                        // "menu\tjp\ten" makes table "menu" with columns jp and en; otherwise the
                        // asset name is used.
                        if (cols[0].IndexOf("token") == -1) {
                            resname = cols[0];
                        }
                        for (int i = 1; i < cols.Length; i++) {
                            head.Add(cols[i]);
                        }
                    } else {
                        // Within one file, a repeated token keeps only its first row.
                        if (!table.ContainsKey(cols[0])) {
                            TxetData data = new TxetData();
                            for (int i = 0; i < head.Count; i++) {
                                // Columns whose header is empty or contains "@" are left out of
                                // each row.
                                if (!string.IsNullOrEmpty(head[i]) && head[i].IndexOf("@") == -1) {
                                    data.Add(head[i], i + 1 < cols.Length ? cols[i + 1] : "");
                                }
                            }
                            table.Add(cols[0], data);
                        }
                    }
                    cnt++;
                }
            }

            //単一ファイルデータの場合はnodeレベルで置き換えを行う
            if (_data.ContainsKey(resname)) {
                var node = _data[resname];
                //localeのみの更新データの場合は、列の追加or置き換え。
                //nodeレベル
                foreach (var tableKey in table.Keys) {
                    if (node.ContainsKey(tableKey)) {
                        //columnレベル
                        var column = node[tableKey];
                        foreach (var lineKey in table[tableKey].Keys) {
                            if (column.ContainsKey(lineKey)) {
                                column[lineKey] = table[tableKey][lineKey];
                            } else {
                                column.Add(lineKey, table[tableKey][lineKey]);
                            }
                        }
                        continue;
                    }
                    node.Add(tableKey, table[tableKey]);
                }
            } else {
                _data.Add(resname, table);
            }
            CDebug.Logx(CDEnum.UNIT, "TextResource.LoadTextResource.loaded = {0}:{1}", csv.name, cnt);
        }

        /// <summary>
        /// Returns "" when _data is null or the table or token is missing. If the row has neither
        /// the mode column nor "jp", the indexer throws KeyNotFoundException. With sp, "A;B"
        /// becomes "A\nB".
        /// </summary>
        public static string Get(string fn, string tk, bool sp = false) {
            string lc = "";
            if (_data != null && _data.ContainsKey(fn) && _data[fn].ContainsKey(tk)) {
                string md = "jp";
                if (_data[fn][tk].ContainsKey(_mode)) {
                    md = _mode;
                }
                lc = _data[fn][tk][md];
                if (sp && !string.IsNullOrEmpty(lc)) {
                    lc = lc.Replace(";", "\n");
                }
            }
            return lc;
        }
        /// <summary>
        /// Matches tokens by substring in dictionary order, so "item" matches both "item1" and
        /// "rareitem"; it uses the same column fallback and ';' handling as Get.
        /// </summary>
        public static List<string> GetList(string fn, string tkn, bool sp = false) {
            List<string> lcs = new List<string>();
            if (_data != null && _data.ContainsKey(fn)) {
                foreach (string tk in _data[fn].Keys) {
                    if (tk.Contains(tkn)) {
                        string md = "jp";
                        if (_data[fn][tk].ContainsKey(_mode)) {
                            md = _mode;
                        }
                        string lc = _data[fn][tk][md];
                        if (sp && !string.IsNullOrEmpty(lc)) {
                            lc = lc.Replace(";", "\n");
                        }
                        lcs.Add(lc);
                    }
                }
            }
            return lcs;
        }
        /// <summary>
        /// Logs column md of every row in the table, and throws KeyNotFoundException at the first
        /// row that lacks that column.
        /// </summary>
        public static void GetCheck(string fn, string md = "jp") {
            if (_data != null && _data.ContainsKey(fn)) {
                foreach (string tk in _data[fn].Keys) {
                    CDebug.Logx(CDEnum.UNIT, "TextResource.{0} = {1}", tk, _data[fn][tk][md]);
                }
            }
        }
    }
}
