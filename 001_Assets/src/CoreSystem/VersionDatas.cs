/*
 * Reads version information from a "versions" folder under Application.dataPath when the object is
 * built. version.txt holds major, minor and label separated by commas, and every other .txt file
 * holds an append entry. The first line of an append file is "name:text", and its remaining
 * non-empty lines are kept as data. GetVersion formats the version, and GetAppendVersion joins the
 * append texts.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace CoreSystem {
    public class VersionDatas {
        public class VersionData {
            public string major;
            public string miner;
            public string text;

            /// <summary>
            /// int.Parse throws FormatException for non-numeric text; the defaults are "1" and "0".
            /// </summary>
            public int Major {
                get { return int.Parse(major); }
            }

            public int Miner {
                get { return int.Parse(miner); }
            }

            public VersionData() {
                major = "1";
                miner = "0";
                text = "";
            }
        }

        public class AppendData {
            public string name;
            public string text;
            public List<string> data;

            public AppendData() {
                name = "";
                text = "";
                data = new List<string>();
            }
        }

        public VersionData vers;
        public List<AppendData> data;

        public string DataPath {
            get { return Path.Combine(Application.dataPath, "versions"); }
        }

        public VersionDatas() {
            this.vers = LoadVersionFile();
            this.data = LoadAppendFile();
            CDebug.Sys("VersionDatas.Create AppendData instance");
        }

        public VersionData LoadVersionFile() {
            VersionData v = new VersionData();
            var file = Path.Combine(DataPath, "version.txt");
            // "2,3,beta" gives major 2, minor 3 and text "beta", so GetVersion returns "2.3 beta".
            // Fewer than three fields throws IndexOutOfRangeException, and extra fields are
            // ignored. A missing file keeps the defaults, giving "1.0 ".
            if (File.Exists(file)) {
                var vs = File.ReadAllText(file).Split(',');
                v.major = vs[0];
                v.miner = vs[1];
                v.text = vs[2];
            }
            return v;
        }

        public string GetVersion() {
            return string.Format("{0}.{1} {2}", vers.major, vers.miner, vers.text);
        }

        public List<AppendData> LoadAppendFile() {
            List<AppendData> ds = new List<AppendData>();
            CDebug.Sys("VersionDatas.LoadAppendFile = {0} {1}", DataPath, Directory.Exists(DataPath));
            if (Directory.Exists(DataPath)) {
                DirectoryInfo info = new DirectoryInfo(DataPath);
                FileInfo[] fileInfo = info.GetFiles("*.txt", SearchOption.AllDirectories);
                for (int i = 0; i < fileInfo.Length; i++) {
                    // Any file whose name contains "version" is skipped, not only version.txt.
                    if (fileInfo[i].Name.IndexOf("version") == -1) {
                        AppendData d = new AppendData();
                        var texts = File.ReadAllLines(fileInfo[i].FullName);
                        // An empty file throws at texts[0], and a first line without ':' throws
                        // when column[1] is read.
                        var column = texts[0].Split(':');
                        d.name = column[0];
                        d.text = column[1];
                        var data = new List<string>();
                        for (int j = 1; j < texts.Length; j++) {
                            if (!string.IsNullOrEmpty(texts[j])) {
                                data.Add(texts[j]);
                            }
                        }
                        d.data = data;
                        ds.Add(d);
                        CDebug.Sys("VersionDatas.LoadAppendFile({0}) = {1}", ds.Count, fileInfo[i].Name);
                    }
                }
            }
            return ds;
        }

        public string GetAppendVersion(string str) {
            foreach (var d in data) {
                // Each text is appended with a trailing space in load order, e.g. "" with texts
                // "A" and "B" gives "A B ".
                str += string.Format("{0} ", d.text);
            }
            return str;
        }
    }
}
