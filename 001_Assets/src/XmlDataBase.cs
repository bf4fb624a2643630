/*
 * Loads a character database from a language-specific CSV and turns character keys into display
 * names and asset paths. Init fills charDB, faceDB and voicechannelDB from the CSV sections. It
 * then seeds patch, which maps each key to itself, and txtid, which maps each key to 0. Conv4
 * resolves a key through patch, then through charDB, and formats one of the charpath templates.
 * The path, face and thumbnail helpers all route through Conv4. Only patch and txtid are
 * serialized; the three lookup tables are rebuilt by Init.
 */
namespace CoreSystem.AdvSystem
{
    using System;
    using System.IO;
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using UnityEngine;

    public class CharDBSet {
        public string token;
        public string ident;

        public string name;
        public int advId;
        public string pre;

        public CharDBSet(string token, string ident, string name, int advId, string pr) {
            this.token = token;
            this.ident = ident;
            this.name = name;
            this.advId = advId;
            this.pre = pr;
        }
    }

    [DataContract]
    public class XmlDataBase {

        [IgnoreDataMember]
        public Dictionary<string, CharDBSet> charDB;
        [IgnoreDataMember]
        public Dictionary<string, object[]> faceDB;
        [IgnoreDataMember]
        public Dictionary<string, object[]> voicechannelDB;

        [DataMember]
        public Dictionary<string, string> patch;
        [DataMember]
        public Dictionary<string, int> txtid;

        /// <summary>
        /// Path templates indexed by Conv4's sf argument (0 to 3); {0} is the character ident and
        /// {1} is the image name.
        /// </summary>
        [IgnoreDataMember]
        private string[] charpath = new string[] { "char{0}image@st_{0}{1}:st_{0}{1}", "char{0}image@st_{0}{1}:st_{0}{1}_fz", "char{0}image@sx_{0}{1}", "char{0}image" };

        public XmlDataBase() {
            Init();
        }

        public void Init() {
            charDB = new Dictionary<string, CharDBSet>();
            faceDB = new Dictionary<string, object[]>();
            voicechannelDB = new Dictionary<string, object[]>();

            string head = "";

            string fileName = "advdb_dataset";
            // The language preference defaults to "jp", giving the file name "advdb_dataset_jp".
            string langMode = PlayerPrefs.GetString("CoreSystem_LanguageMode", "jp");

            BinaryLoad.LoadCsv("" + fileName + "_" + langMode, (d) => {
                // A row whose first cell starts with "@" switches the current section; the rows
                // after it are parsed by that section until the next header. Rows that come before
                // any header, or that fall under an unknown header, are ignored. A duplicate key
                // or a malformed number throws.
                if (d[0].IndexOf("@") == 0) {
                    head = d[0];
                    return;
                }
                switch (head) {
                    case "@char": charDB.Add(d[0], new CharDBSet(d[0], d[1], d[2], int.Parse(d[3]), d[4])); break;
                    case "@face": faceDB.Add(d[0], new object[] { float.Parse(d[1]), float.Parse(d[2]), float.Parse(d[3]) }); break;
                    case "@voicechannel": voicechannelDB.Add(d[0], new object[] { int.Parse(d[1]) }); break;
                }
            });

            // Seeded from whatever charDB holds once LoadCsv returns, so each character key starts
            // out patched to itself.
            patch = new Dictionary<string, string>();
            foreach (var ident in charDB.Keys) {
                if (!patch.ContainsKey(ident))
                    patch[ident] = ident;
            }

            txtid = new Dictionary<string, int>();
            foreach (var ident in charDB.Keys) {
                if (!txtid.ContainsKey(ident))
                    txtid[ident] = 0;
            }
        }

        /// <summary>
        /// Restores the identity mapping for character keys; any extra keys added through SetPatch
        /// stay in the dictionary.
        /// </summary>
        public void ResetPatch() {
            foreach (var ident in charDB.Keys) {
                patch[ident] = ident;
            }
        }

        // パッチ
        public bool IsPatch(string s) { return patch.ContainsKey(s); }

        public void SetPatch(string s, string v) { patch[s] = v; }

        public string GetPatch(string s) { return patch.ContainsKey(s) ? patch[s] : ""; }

        public void ResetTxtId() {
            foreach (var ident in charDB.Keys) {
                txtid[ident] = 0;
            }
        }

        // テキストID
        public bool IsTxtId(string s) { return txtid.ContainsKey(s); }

        public void SetTxtId(string s, int v) { txtid[s] = v; }

        /// <summary>
        /// Unknown keys read as 0, the same value that ResetTxtId writes.
        /// </summary>
        public int GetTxtId(string s) { return txtid.ContainsKey(s) ? txtid[s] : 0; }

        // 名前変換
        public string NameSetting(string key, string str) {
            // A name is filled in only when key is non-empty and str is empty; an explicit str
            // always wins. The key goes through patch first, so a patched key yields the target
            // character's name. An unknown key returns str unchanged.
            string ret = str;
            if (!string.IsNullOrEmpty(key) && string.IsNullOrEmpty(str)) {
                if (patch != null) {
                    key = patch.ContainsKey(key) ? patch[key] : key;
                }
                if (charDB.ContainsKey(key)) {
                    ret = charDB[key].name;
                }
            }
            return ret;
        }

        // 全キャラファイル
        public List<string> GetAllCharFile() {
            // Only characters whose pre value is empty are listed, each formatted with template 3,
            // which uses the ident alone.
            List<string> res = new List<string>();
            foreach(var v in charDB.Values) {
                if (string.IsNullOrEmpty(v.pre)) {
                    res.Add(string.Format(charpath[3], v.ident));
                }
            }
            return res;
        }

        // サムネイル
        public string GetCharAssetFile(ViewImageData vm) {
            return Conv4(vm.tag, vm.image, 3);
        }

        // キャラパス変換
        public string GetCharFile(ViewImageData vm) {
            return Conv4(vm.tag, vm.image, 0);
        }

        // 表情パス変換
        public string GetCharFaceFile(ViewImageData vm) {
            return Conv4(vm.tag, vm.image, 1);
        }

        // キャラ表情パスキャラ設定
        public void CharSetting(List<ViewImageData> vm) {
            for(var i = 0; i < vm.Count; ++i)
                CharFaceSetting(vm[i], false);
        }

        /// <summary>
        /// When fc is true the main image uses template 1, otherwise template 0. Both addimage
        /// entries use template 2, so vm.addimage must hold at least two elements.
        /// </summary>
        public void CharFaceSetting(ViewImageData vm, bool fc) {
            vm.image = Conv4(vm.tag, vm.image, fc ? 1 : 0);
            vm.addimage[0] = Conv4(vm.tag, vm.addimage[0], 2);
            vm.addimage[1] = Conv4(vm.tag, vm.addimage[1], 2);
        }

        // キャラ表情位置設定
        public void CharFacePosSetting(ViewImageData vm) {
            // The face data is keyed by the image's file name with no directory or extension.
            string name = Path.GetFileNameWithoutExtension(vm.image);
            if (faceDB.ContainsKey(name)) {
                object[] v = faceDB[name];
                vm.transform.position.Set((float)v[0], (float)v[1], 0f);
                // The horizontal scale takes its sign from the current z scale. For example, a
                // face scale of 0.8 with scale.z below 0 sets the scale to (-0.8, 0.8, 1).
                int f = vm.transform.scale.z < 0? -1: 1;
                vm.transform.scale.Set((float)v[2] * f, (float)v[2], 1f);
            }
        }

        // キャラボイスチャンネル設定
        public void CharVoiceSetting(ViewAudioData.ValueData vm) {
            // The first voice-channel key found as a substring of the file wins; matching follows
            // dictionary order, and with no match the channel is left unchanged.
            foreach(var v in voicechannelDB.Keys) {
                if (vm.file.Contains(v)) {
                    vm.channel = (int)voicechannelDB[v][0];
                    return;
                }
            }
        }

        /// <summary>
        /// If key or str is empty, or the patched key is not in charDB, str is returned unchanged.
        /// For example, with sf 0 and an ident of "x", the image "01" becomes
        /// "charximage@st_x01:st_x01".
        /// </summary>
        public string Conv4(string key, string str, int sf) {
            string ret = str;
            if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(str)) {
                if (patch != null) {
                    key = patch.ContainsKey(key) ? patch[key] : key;
                }
                if (charDB.ContainsKey(key)) {
                    ret = string.Format(charpath[sf], charDB[key].ident, str);
                }
            }
            return ret;
        }
    }
}
