/*
 * Stores and loads game data either as files under the persistent data folder or as Base64 strings
 * in PlayerPrefs, switched by the static PlayerPrefsMode flag that the save path builders and most
 * read/write methods check. Save slots are written as a length-prefixed BinaryFormatter header
 * followed by deflate-compressed UTF-8 JSON. ReadToJsonSaveHead reads just the header, while
 * ReadToJsonSaveData skips past it to reach the body. Other helpers compress plain JSON, write
 * uncompressed JSON, DES-encrypt text or bytes, MD5-hash text and feed lines of CSV or TSV text
 * assets to a callback. Header deserialization goes through SaveDataBinder, which limits which
 * types may be created, and the attribute classes at the end only carry paths, counts and flags
 * for fields.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Linq;
using System.Text;
using System.Security.Cryptography;
using System.IO;

using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using TMPro;
using UnityEngine.Networking;

using DG.Tweening;
using Newtonsoft.Json;
using Ionic.Zlib;
using NCalc;


namespace CoreSystem {
	/// <summary>
	/// Static helpers. Set PlayerPrefsMode before building any save path, because a value built in
	/// one mode is a file path and in the other a PlayerPrefs key, and it is not usable in the
	/// other mode.
	/// </summary>
	public class BinaryLoad {
		/// <summary>
		/// Used as the DES IV only by EncryptText and DecryptText. Its UTF-8 bytes must be exactly
		/// 8 long or assigning it to DES throws.
		/// </summary>
		static string IV = "CHANGEME";

		static public bool IsDecrypt = false;
		/// <summary>
		/// When true, save "paths" become PlayerPrefs keys and data is stored as Base64 strings.
		/// WriteToJsonByte, ReadToJsonByte and DumpJson ignore this flag and always use files,
		/// while SetPlayerPrefs and GetPlayerPrefs always use PlayerPrefs.
		/// </summary>
		static public bool PlayerPrefsMode = false;
		/// <summary>
		/// Prefix for every PlayerPrefs key built here, so keys are grouped per company and product
		/// name. It is read once, when the class is first initialised.
		/// </summary>
		static public string PlayerPrefsToken = Application.companyName + "_" + Application.productName + "_";

    // ゲームのパスを取得する
		public static string GameResourcePath {
			get {
				// Path.GetDirectoryName drops the last segment of dataPath, so this folder sits
				// beside the data folder rather than inside it.
				return Path.GetDirectoryName(Application.dataPath) + "/GameResource";
			}
		}
    
    // ストリーミングされるアセットのパス
		public static string StreamingBundlesPath {
			get {
				return Application.dataPath + "/StreamingBundles";
			}
		}

    // リソースファイルパス
		public static string ResourcesPath {
			get {
				return Application.dataPath + "/Resources";
			}
		}

    // データのルートパス
		public static string DataRoot {
			get {
				return Application.streamingAssetsPath;
			}
		}
		
		/// <summary>
		/// Returns the same string as StreamingBundlesPath.
		/// </summary>
		public static string StreamingBundles {
			get {
				return Application.dataPath + "/StreamingBundles";
			}
		}

    // データを消す
		public static void DeleteSaveUser(int n) {
			// In PlayerPrefsMode p is a key (token plus the slot file name); otherwise it is a
			// full file path, and the File.Exists guard skips slots that were never written.
			string p = GetSaveUserPath(n);
			if (PlayerPrefsMode) {
				PlayerPrefs.DeleteKey(p);
			}
			else {
				if (File.Exists(p)) File.Delete(p);
			}

			CDebug.Sys("BinaryLoad.DeleteSaveUser = {0}", p);
		}

		// セーブデータのパスを取得する
		public static string GetSaveUserPath(int na) {
			// The slot number goes into the file name, and GetSavePath then turns that name into a
			// file path or key.
			return GetSavePath("userdata{0}.dat".Params(na));
		}

		// セーブデータのパスを取得する
		public static string GetSavePath() {
			return GetSavePath("");
		}
		
		// セーブデータのパスを取得する
		public static string GetSavePath(string fn) {
			string path = "";
			
			// In file mode the result is persistentDataPath + "/SaveDatas" + "/" + fn, or the bare
			// folder when fn is empty (CreateSaveDirectory relies on this). In PlayerPrefsMode the
			// folder is discarded and the result is just token + fn.
			path = Application.persistentDataPath + "/SaveDatas";

			if (PlayerPrefsMode) {
				path = PlayerPrefsToken + fn;

			}
			else if (!string.IsNullOrEmpty(fn)) {
				path = path + "/" + fn;
			}

			return path;
		}

		// セーブデータのパスを作成する
		public static void CreateSaveDirectory() {
			// Needed only in file mode: File.WriteAllBytes into a missing folder throws, so call
			// this before the first write.
			if (!PlayerPrefsMode) {
				if (!Directory.Exists(GetSavePath())) {
					var dir = Directory.CreateDirectory(GetSavePath());
					CDebug.Sys("BinaryLoad.CreateSaveDirectory = {0}", dir);
				}
			}
		}

		// セーブデータの存在を確認する
		public static bool CheckData(string name) {
			// No prefix is added here, so name must already be the full path or key returned by
			// GetSavePath.
			CDebug.Sys("BinaryLoad.CheckData = {0}", name);
			if (PlayerPrefsMode) {
				return PlayerPrefs.HasKey(name);
			}
			else {
				return File.Exists(name);
			}
		}
		/// <summary>
		/// Layout: 4-byte header length, then header bytes, then deflated JSON. Example: a 150-byte
		/// header and a 900-byte compressed body give 1054 bytes, with the body starting at offset
		/// 154.
		/// </summary>
		public static void WriteToJsonSaveData(GameDataSaveSetHeader head, GameDataSaveSet obj, string path) {
			byte[] header_buff = ObjectToBinary(head);
      byte[] header_size = BitConverter.GetBytes(header_buff.Length);

			var jsonSetting = new JsonSerializerSettings();
			// A property that points back to an object already being serialized is skipped instead
			// of throwing.
			jsonSetting.ReferenceLoopHandling= ReferenceLoopHandling.Ignore;
			var stream = JsonConvert.SerializeObject(obj, jsonSetting);
			// This call only deflate-compresses; no Base64 encoding happens here.
			var byt0 = Base64FromStringCompByte(Encoding.UTF8.GetBytes(stream));

      // ヘッダと本体を合体する
			var buff = new byte[4 + header_buff.Length + byt0.Length];
			Buffer.BlockCopy(header_size , 0, buff,    0, 4);
			Buffer.BlockCopy(header_buff , 0, buff,    4, header_buff.Length);
			Buffer.BlockCopy(byt0        , 0, buff, 4 + header_buff.Length, byt0.Length);

			if (PlayerPrefsMode) {
				// PlayerPrefs stores only strings, so the bytes are Base64-encoded.
				// Convert.FromBase64String skips the inserted line breaks when reading back.
				string s = Convert.ToBase64String(buff, Base64FormattingOptions.InsertLineBreaks);
				PlayerPrefs.SetString(path, s);
				// Writes PlayerPrefs to storage now rather than waiting for the application to
				// quit.
				PlayerPrefs.Save();
				
				CDebug.Sys("BinaryLoad.WriteToJsonSaveData.PlayerPrefs = {0}", path);
			}
			else {
				File.WriteAllBytes(path, buff);
				CDebug.Sys("BinaryLoad.WriteToJsonSaveData = {0}", path);
			}
		}
		
		// json形式で書き込む。圧縮しています
		public static void WriteToJsonSave(object obj, string path) {
			// Same compressed JSON as a save body but with no header, so only ReadToJsonSave can
			// read it, not ReadToJsonSaveData.
			var jsonSetting = new JsonSerializerSettings();
			jsonSetting.ReferenceLoopHandling= ReferenceLoopHandling.Ignore;
			var stream = JsonConvert.SerializeObject(obj, jsonSetting);
			var buff = Base64FromStringCompByte(Encoding.UTF8.GetBytes(stream));
			if (PlayerPrefsMode) {
				string s = Convert.ToBase64String(buff, Base64FormattingOptions.InsertLineBreaks);
				PlayerPrefs.SetString(path, s);
				PlayerPrefs.Save();
				
				CDebug.Sys("BinaryLoad.WriteToJsonSave.PlayerPrefs = {0}", path);
			}
			else {
				File.WriteAllBytes(path, buff);
				CDebug.Sys("BinaryLoad.WriteToJsonSave = {0}", path);
			}
		}
		// セーブデータのヘッダを読み込む
		public static GameDataSaveSetHeader ReadToJsonSaveHead(string path) {
      GameDataSaveSetHeader ret = null;
      byte[] header_buff;
      int header_size = 0;

			if (PlayerPrefsMode) {
				// In PlayerPrefsMode the whole string is decoded even though only the header is
				// used; file mode below reads just 4 + header_size bytes.
				var dat = Convert.FromBase64String(PlayerPrefs.GetString(path));
        header_size = BitConverter.ToInt32(dat, 0);
        header_buff = new byte[header_size];
        Buffer.BlockCopy(dat, 4, header_buff, 0, header_size);

				CDebug.Sys("BinaryLoad.ReadToJsonSaveHead.PlayerPrefs = {0}", path);
			}
			else {
				using (FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read)) { 
					using (BinaryReader reader = new BinaryReader(fs)) {
            header_size = reader.ReadInt32();
            header_buff = reader.ReadBytes(header_size);
					}
				}
        CDebug.Sys("BinaryLoad.ReadToJsonSaveHead = {0}", path);
			}

      // Resolves types through SaveDataBinder, so a header containing a disallowed type throws
      // SerializationException.
      ret = BinaryToObject<GameDataSaveSetHeader>(header_buff);
			CDebug.Sys("BinaryLoad.Read = {0} -> {1}", header_size, ret);
      return ret;
		}

		public static GameDataSaveSet ReadToJsonSaveData(string path) {
      System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
      sw.Start();

			GameDataSaveSet ret = null;

      byte[] dat;
			if (PlayerPrefsMode) {
				dat = Convert.FromBase64String(PlayerPrefs.GetString(path));
				CDebug.Sys("BinaryLoad.ReadToJsonSaveData.PlayerPrefs = {0}", path);
			}
			else {
        dat = File.ReadAllBytes(path);
        CDebug.Sys("BinaryLoad.ReadToJsonSaveData = {0}", path);
			}

      // The first 4 bytes give the header length; the header itself is skipped.
      int header_size = BitConverter.ToInt32(dat, 0);
      // Example: 1054 total bytes with a 150-byte header leaves 1054 - 150 - 4 = 900 body bytes.
      int save_size = dat.Length - header_size - 4;
      byte[] save_buff = new byte[save_size];
      Buffer.BlockCopy(dat, header_size + 4, save_buff, 0, save_size);

      string buff_decode = Encoding.UTF8.GetString(StringFromBase64CompByte(save_buff));

			var jsonSetting = new JsonSerializerSettings();
			// With Replace, lists and dictionaries created in constructors are swapped for the
			// saved contents instead of being appended to, so default entries are not duplicated
			// on each load.
			jsonSetting.ObjectCreationHandling = ObjectCreationHandling.Replace;
			// JSON members with no matching field are skipped, so data carrying fields since
			// removed from the class still loads.
			jsonSetting.MissingMemberHandling = MissingMemberHandling.Ignore;
			ret = JsonConvert.DeserializeObject<GameDataSaveSet>(buff_decode, jsonSetting);
      sw.Stop();
      CDebug.Sys("DeserializeObject = {0}", sw.Elapsed);
			return ret;
		}

		// json形式を読み込む。圧縮されています
		public static T ReadToJsonSave<T>(string path) {
			byte[] dat;

			if (PlayerPrefsMode) {
				dat = Convert.FromBase64String(PlayerPrefs.GetString(path));
				CDebug.Sys("BinaryLoad.ReadToJsonSave.PlayerPrefs = {0}", path);
			}
			else {
				dat = File.ReadAllBytes(path);
				CDebug.Sys("BinaryLoad.ReadToJsonSave = {0}", path);
			}

			var jsonSetting = new JsonSerializerSettings();
			jsonSetting.ObjectCreationHandling = ObjectCreationHandling.Replace;
			jsonSetting.MissingMemberHandling = MissingMemberHandling.Ignore;
			var t = Encoding.UTF8.GetString(StringFromBase64CompByte(dat));
			return JsonConvert.DeserializeObject<T>(t, jsonSetting);
		}

		// 旧形式の読み込み。常に既定値を返す
		public static T OldReadToJsonSave<T>(string path, bool b) {
			return default(T);
		}
		
		// json形式で書き込む。
		public static void WriteToJsonByte(object obj, string path) {
			// Plain UTF-8 JSON, uncompressed and always written to a file, whatever
			// PlayerPrefsMode says.
			var jsonSetting = new JsonSerializerSettings();
			jsonSetting.ReferenceLoopHandling= ReferenceLoopHandling.Ignore;
			var stream = JsonConvert.SerializeObject(obj, jsonSetting);
			var buff = Encoding.UTF8.GetBytes(stream);
			File.WriteAllBytes(path, buff);
			
			CDebug.Sys("BinaryLoad.WriteToJsonByte = {0}", path);
		}

		// json形式を読み込む。
		public static T ReadToJsonByte<T>(string path) {
			T ret = default(T);
			var buff = File.ReadAllBytes(path);
			
			var t = Encoding.UTF8.GetString(buff);
			var jsonSetting = new JsonSerializerSettings();
			jsonSetting.ObjectCreationHandling = ObjectCreationHandling.Replace;
			jsonSetting.MissingMemberHandling = MissingMemberHandling.Ignore;
			ret = JsonConvert.DeserializeObject<T>(t, jsonSetting);
			CDebug.Sys("BinaryLoad.ReadToJsonByte = {0}", path);
			return ret;
		}
		
		// byte[]形式からJson変換
		public static T JsonToObject<T>(byte[] dat) {
			// dat must be uncompressed UTF-8 JSON; compressed data needs StringFromBase64Comp or
			// ReadToJsonSave instead.
			var t = Encoding.UTF8.GetString(dat);
			var jsonSetting = new JsonSerializerSettings();
			jsonSetting.ObjectCreationHandling = ObjectCreationHandling.Replace;
			jsonSetting.MissingMemberHandling = MissingMemberHandling.Ignore;
			var t2 = JsonConvert.DeserializeObject<T>(t, jsonSetting);
			CDebug.Sys("BinaryLoad.JsonToObject = {0}", t2);
			return t2;
		}
		
		// json形式からオブジェクト変換
		public static T JsonToObject<T>(string json) {
			return JsonToObjectNet<T>(json);
		}
		
		// json形式からオブジェクト変換
		public static T JsonToObjectNet<T>(string json) {
			var jsonSetting = new JsonSerializerSettings();
			jsonSetting.ObjectCreationHandling = ObjectCreationHandling.Replace;
			jsonSetting.MissingMemberHandling = MissingMemberHandling.Ignore;
			return JsonConvert.DeserializeObject<T>(json, jsonSetting);
		}
		// 既定値を返す
		public static T JsonToObjectUtf<T>(string json) {
			T ret = default(T);
			
			UnityEngine.Debug.Log("Utf8Json= " + ret);
			
			return ret;
		}
		
		// オブジェクトからjson形式に
		public static string ObjectToJson(object obj, bool b = false) {
			// Passing b as true gives indented output; the log records only the length of the
			// JSON, not the JSON itself.
			var jsonSetting = new JsonSerializerSettings();
			jsonSetting.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
			if (b) jsonSetting.Formatting = Newtonsoft.Json.Formatting.Indented;
			var json = JsonConvert.SerializeObject(obj, jsonSetting);
			CDebug.Sys("BinaryLoad.ObjectToJson = {0}", json.Length);
			return json;
		}
		// バイナリから変換
		public static T BinaryToObject<T>(byte[] byt) where T : class {
			object ret = null;
			using( var ms = new MemoryStream(byt) ){
				ret = (new BinaryFormatter(){ Binder = new SaveDataBinder() }).Deserialize(ms);
			}
			return ret as T;
		}
		// セーブが持つ型（ゲームの型と、その基本型・コレクション）だけを読み込む
		public class SaveDataBinder : SerializationBinder {
			public override Type BindToType(string assemblyName, string typeName) {
				// Only the simple assembly name is kept, so version, culture or key token stored
				// in the stream need not match the running assembly.
				var t = Type.GetType(typeName + ", " + new AssemblyName(assemblyName).Name);
				if (t == null || !IsSaveType(t)) throw new SerializationException("BinaryLoad.SaveDataBinder: " + typeName);
				return t;
			}
			/// <summary>
			/// Example: Dictionary&lt;string, List&lt;int&gt;&gt; passes, because string passes,
			/// List&lt;int&gt; passes since int is primitive, and its definition is
			/// Dictionary&lt;,&gt;. List&lt;DateTime&gt; fails, because DateTime is neither
			/// primitive nor in this assembly.
			/// </summary>
			static bool IsSaveType(Type t) {
				if (t.IsArray) return IsSaveType(t.GetElementType());
				if (t.IsGenericType && !t.GetGenericArguments().All(IsSaveType)) return false;
				if (t.Assembly == typeof(BinaryLoad).Assembly || t.IsPrimitive || t == typeof(string)) return true;
				var g = t.IsGenericType ? t.GetGenericTypeDefinition() : null;
				var b = t.BaseType != null && t.BaseType.IsGenericType ? t.BaseType.GetGenericTypeDefinition() : null;
				// The EqualityComparer<> base case admits the comparer object that BinaryFormatter
				// writes alongside a Dictionary.
				return g == typeof(List<>) || g == typeof(Dictionary<,>) || g == typeof(KeyValuePair<,>) || b == typeof(EqualityComparer<>);
			}
		}
		// オブジェクトからバイナリに
		public static byte[] ObjectToBinary(System.Object obj) {
			byte[] ret = null;
			// No binder is set when writing; the bytes are meant to be read back by
			// BinaryToObject.
			using( var ms = new MemoryStream() ){
				(new BinaryFormatter()).Serialize(ms, obj);
				ret = ms.ToArray();
			}
			return ret;
		}
		
		// オブジェクトからjson形式に
		public static void DumpJson(object obj, string path) {
			// Writes indented, uncompressed JSON text to a file regardless of PlayerPrefsMode.
			var jsonSetting = new JsonSerializerSettings();
			jsonSetting.Formatting = Newtonsoft.Json.Formatting.Indented;
			jsonSetting.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
			var name = Path.GetFileNameWithoutExtension(path);
			var stream = JsonConvert.SerializeObject(obj, jsonSetting);
			File.WriteAllText(path, stream);
			CDebug.Sys("BinaryLoad.DumpJson = {0}", stream.Length);
		}
		// playerprefsにシリアライズして記憶します
		public static void SetPlayerPrefs<T>(string name, T obj) where T : class {
			var jsonSetting = new JsonSerializerSettings();
			jsonSetting.ReferenceLoopHandling= ReferenceLoopHandling.Ignore;
			// The key is always token + name in PlayerPrefs, regardless of PlayerPrefsMode. The
			// value is compressed JSON in Base64.
			string s = PlayerPrefsToken + name;
			string d = Base64FromStringComp(JsonConvert.SerializeObject(obj, jsonSetting));
			PlayerPrefs.SetString(s, d);
			PlayerPrefs.Save();
			CDebug.Sys("BinaryLoad.SetPlayerPrefs({0}) = {1}", s, d.Length);
		}
		// playerprefsからデシリアライズして取得します
		public static T GetPlayerPrefs<T>(string name) where T : class {
			return GetPlayerPrefs<T>(name, null);
		}	
		// playerprefsからデシリアライズして取得します
		public static T GetPlayerPrefs<T>(string name, T def) where T : class {
			// Returns def when the key is missing, when the stored string is empty, or when
			// decoding or parsing throws (the error is logged).
			string s = PlayerPrefsToken + name;
			T d = def;
			if (PlayerPrefs.HasKey(s)) {
				var dd = PlayerPrefs.GetString(s);
				try {
					if (dd.Length > 0) {
						d = JsonConvert.DeserializeObject<T>(StringFromBase64Comp(dd));
						CDebug.Sys("BinaryLoad.GetPlayerPrefs({0}) = {1}", s, dd.Length);
					}
					else {
						CDebug.Sys("BinaryLoad.GetPlayerPrefs({0}) = default!", s);
					}
				}
				catch (System.Exception err) {
					CDebug.Sys("BinaryLoad.GetPlayerPrefs({0}) = default! {1}", s, err);
				}
			}
			return d;
		}
		
		/// <summary>
		/// 暗号化（出力はBase64文字列）
		/// </summary>
		/// <param name="text">暗号化する文字列</param>
		/// <param name="key">暗号化キー</param>
		/// <returns>暗号化された文字列</returns>
		public static string EncryptText(string text, string key) {
			//暗号化サービスプロバイダオブジェクトの作成
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			// DES needs an 8-byte key, so a key whose UTF-8 form is not 8 bytes throws here.
			// Example: "abcdefgh" is 8 bytes.
			des.Key = Encoding.UTF8.GetBytes(key);
			des.IV = Encoding.UTF8.GetBytes(IV);
			//暗号化する文字列をバイト型配列に変換
			byte[] bText = Encoding.UTF8.GetBytes(text);
			//暗号化オブエジェクトの作成
			ICryptoTransform encrypt = des.CreateEncryptor();
			//暗号化する
			byte[] enc = encrypt.TransformFinalBlock(bText, 0, bText.Length);

			// Uses the default CBC mode with PKCS7 padding, so output rounds up to the next
			// multiple of 8. Example: 5 bytes of text become 8 bytes, which is 12 Base64
			// characters.
			encrypt.Dispose();
			//バイト型配列をBase64文字列に変換して結果を返す
			return Convert.ToBase64String(enc);
		}
		
		/// <summary>
		/// 復号化（入力はBase64文字列）
		/// </summary>
		/// <param name="text">復号化する文字列</param>
		/// <param name="key">復号化キー</param>
		/// <returns>復号された文字列</returns>
		public static string DecryptText(string text, string key) {
			//暗号化サービスプロバイダオブジェクトの作成
			DESCryptoServiceProvider des = new DESCryptoServiceProvider();
			des.Key = Encoding.UTF8.GetBytes(key);
			// The key and IV must match those used by EncryptText; a mismatch usually throws at
			// the padding check in TransformFinalBlock.
			des.IV = Encoding.UTF8.GetBytes(IV);
			//復号化する文字列をバイト型配列に変換
			byte[] bText = Convert.FromBase64String(text);
			//復号化オブエジェクトの作成
			ICryptoTransform decrypt = des.CreateDecryptor();
			//復号化する
			byte[] dec = decrypt.TransformFinalBlock(bText, 0, bText.Length);
			decrypt.Dispose();
			//バイト型配列を文字列に変換して結果を返す
			return Encoding.UTF8.GetString(dec);
		}
		
		
		/// <summary>
		/// 暗号化
		/// </summary>
		/// <param name="bcrypt">暗号化するバイナリ</param>
		/// <param name="key">暗号化キー</param>
		/// <returns>暗号化されたバイナリ</returns>
		public static byte[] EncryptBytes(byte[] bcrypt, string key) {
			//暗号化サービスプロバイダオブジェクトの作成
			var des = new DESCryptoServiceProvider();
			des.Key = Encoding.UTF8.GetBytes(key);
			// The key bytes also serve as the IV, so DecryptBytes must receive the same key
			// string. The output cannot be decrypted with DecryptText, which uses the IV field.
			des.IV = Encoding.UTF8.GetBytes(key);
			//暗号化オブエジェクトの作成
			var encrypt = des.CreateEncryptor();
			//暗号化する
			var enc = encrypt.TransformFinalBlock(bcrypt, 0, bcrypt.Length);
			encrypt.Dispose();
			return enc;
		}		
		
		/// <summary>
		/// 復号化
		/// </summary>
		/// <param name="byt">復号化するバイナリ</param>
		/// <param name="key">復号化キー</param>
		/// <returns>復号されたバイナリ</returns>
		public static byte[] DecryptBytes(byte[] byt, string key) {
			//暗号化サービスプロバイダオブジェクトの作成
			var des = new DESCryptoServiceProvider();
			des.Key = Encoding.UTF8.GetBytes(key);
			des.IV = Encoding.UTF8.GetBytes(key);
			//復号化オブエジェクトの作成
			var decrypt = des.CreateDecryptor();
			//復号化する
			var dec = decrypt.TransformFinalBlock(byt, 0, byt.Length);
			decrypt.Dispose();
			return dec;
		}
	
    // MD5でハッシュ化
		public static string MD5Text(string text) {
			byte[] user = Encoding.UTF8.GetBytes(text);
			MD5CryptoServiceProvider wsp = new MD5CryptoServiceProvider();
			byte[] result = wsp.ComputeHash(user);
			wsp.Clear();
			// Example: 16 hash bytes become "AB-CD-..." (47 characters); lowering the case and
			// dropping the dashes leaves 32 lowercase hex characters.
			return BitConverter.ToString(result).ToLower().Replace("-","");
    }

		// バイナリを圧縮する。
		public static byte[] Base64FromStringCompByte(byte[] source) {
			byte[] destination;
			using (MemoryStream outStream = new MemoryStream()) {
				// leaveOpen keeps outStream usable after the compressor is disposed. Disposing
				// writes the final deflate block, so ToArray must come after this using block
				// closes.
				using(var compszW = new DeflateStream(outStream, CompressionMode.Compress, true)){
					compszW.Write(source, 0, source.Length);
				}
				destination = outStream.ToArray();
			}
			CDebug.Sys("BinaryLoad.Base64FromStringCompByte = {0} -> {1}", source.Length, destination.Length);
			return destination;
		}
		
		// 文字列を圧縮してBase64文字列に変更する
		public static string Base64FromStringComp(string text) {
			return System.Convert.ToBase64String(Base64FromStringCompByte(Encoding.UTF8.GetBytes(text)), Base64FormattingOptions.InsertLineBreaks);
		}
		
		// 圧縮されたバイナリを展開する
		static byte[] StringFromBase64CompByte(byte[] source) {
			// Private; reads one byte at a time until ReadByte returns -1 at the end of the
			// decompressed data.
			byte[] destination;
			using(var inputStream = new MemoryStream(source))
			using(var outStream = new MemoryStream()){
				using (var compszW = new DeflateStream(inputStream, CompressionMode.Decompress)){
					while(true){
						var b = compszW.ReadByte();
						if(b == -1) break;
						outStream.WriteByte((byte)b);
					}
				}
				destination = outStream.ToArray();
			}
			CDebug.Sys("BinaryLoad.StringFromBase64CompByte {0} -> {1}", source.Length, destination.Length);
			return destination;
		}
		
		// Base64文字列からバイナリ展開する
		public static string StringFromBase64Comp(string text) {
			// Reverses Base64FromStringComp: decodes the Base64, inflates the bytes, then decodes
			// the UTF-8.
			var p = StringFromBase64CompByte(System.Convert.FromBase64String(text));
			return Encoding.UTF8.GetString(p);
		}
		
		
		// csvを読み込んで更に処理する
		public static void LoadCsv(string fn, Action<string[]> call) {
			// fn is a Resources-relative path without extension. Resources.Load returns null when
			// nothing is there, so the .text access below then throws NullReferenceException.
			CDebug.Sys("BinaryLoad.LoadCsv = {0}", fn);

			// 文字列をStreamに変換する
			var sr = new StringReader(Resources.Load<TextAsset>(fn).text);
			// 文字列の最後まで繰り返す
			while (sr.Peek() != -1) {
				// 文字列を1行ずつ取得できる
				string fs = sr.ReadLine();
				// 先頭がコメントなどでなければ解析
				if (fs.IndexOf(",") != 0 && fs.IndexOf("#") != 0) {
					// カンマで分割して配列に格納する
					string[] tmp = fs.Split(',');
					// さらに処理する
					call(tmp);
				}
			}			
		}


		// csvを読み込んで更に処理する
		public static void LoadCsv2(string fn, Action<string[]> call) {
			CDebug.Sys("BinaryLoad.LoadCsv = {0}", fn);

			// 文字列をStreamに変換する
			var sr = new StringReader(Resources.Load<TextAsset>(fn).text);
			// 文字列の最後まで繰り返す
			while (sr.Peek() != -1) {
				// 文字列を1行ずつ取得できる
				string fs = sr.ReadLine();
				// コメントを含まなければ解析
				if (fs.IndexOf("#") == -1) {
					// カンマで分割して配列に格納する
					string[] tmp = fs.Split3(',', '"', true);
					// さらに処理する
					call(tmp);
				}
			}			
		}
		// tsvを読み込んで更に処理する
		public static void LoadCsv3(string fn, Action<string[]> call) {
			CDebug.Sys("BinaryLoad.LoadCsv = {0}", fn);

			// 文字列をStreamに変換する
			var sr = new StringReader(Resources.Load<TextAsset>(fn).text);
			// 文字列の最後まで繰り返す
			while (sr.Peek() != -1) {
				// 文字列を1行ずつ取得できる
				string fs = sr.ReadLine();
				// コメントを含まなければ解析
				if (fs.IndexOf("#") == -1) {
					// タブで分割して配列に格納する
					string[] tmp = fs.Split('\t');
					// さらに処理する
					call(tmp);
				}
			}			
		}
	}
  
  // コンポーネントのアトリビュートを付与
  [AttributeUsage(AttributeTargets.Field)]
  public class SetComponentAttribute : Attribute {
    /// <summary>
    /// Field-only attribute carrying a path, a count and a force flag; every constructor sets all
    /// three, and count defaults to 0 and force to false.
    /// </summary>
    string m_path;
    public string path {get{return m_path;}}
    
    int m_count;
    public int count {get{return m_count;}}

    bool m_force;
    public bool force {get{return m_force;}}
    
    public SetComponentAttribute (string p) { 
      m_path = p;
			m_count = 0;
      m_force = false;
    }
    public SetComponentAttribute (string p, bool f) {
      m_path = p;
			m_count = 0;
      m_force = f;
    }
    /// <summary>
    /// The int argument becomes count, while force stays false.
    /// </summary>
    public SetComponentAttribute (string p, int size) {
      m_path = p;
			m_count = size;
      m_force = false;
    }
    public SetComponentAttribute (string p, int c, bool f) {
      m_path = p;
			m_count = c;
      m_force = f;
    }
  }

  // ゲームオブジェクトのアトリビュートを付与
  [AttributeUsage(AttributeTargets.Field)]
  public class SetGameObjectAttribute : Attribute {
    string m_path;
    public string path {get{return m_path;}}

    /// <summary>
    /// Left as "" by the one-argument constructor.
    /// </summary>
    string m_type;
    public string type {get{return m_type;}}
    
    public SetGameObjectAttribute (string p) { 
      m_path = p;
      m_type = "";
    }
    public SetGameObjectAttribute (string p, string t) { 
      m_path = p;
      m_type = t;
    }
  }
  
  // アセット配列のアトリビュートを付与
  [AttributeUsage(AttributeTargets.Field)]
  public class SetAssetsAttribute : Attribute {
    string[] m_path;
    public string[] path {get{return m_path;}}
    
    public SetAssetsAttribute (params string[] obj) { 
      // With params, calling with no arguments stores an empty array rather than null.
      m_path = obj;
    }
  }
  
  // アセットのアトリビュートを付与
  [AttributeUsage(AttributeTargets.Field)]
  public class SetAssetAttribute : Attribute {
    /// <summary>
    /// private set fixes the path at construction.
    /// </summary>
    public string path { get; private set; }
    
    public SetAssetAttribute (string obj) { 
      path = obj;
    }
  }
  
  // コンポーネント検索のアトリビュートを付与
  [AttributeUsage(AttributeTargets.Field)]
  public class FindComponentAttribute : Attribute {
    public string path { get; private set; }
    
    public FindComponentAttribute (string obj) { 
      path = obj;
    }
  }
}
