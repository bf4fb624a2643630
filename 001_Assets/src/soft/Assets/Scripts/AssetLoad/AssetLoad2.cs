/*
 * Loads Unity AssetBundles and hands out the assets inside them, through one persistent AssetLoad
 * object whose static members front for it. AddAssetLoad creates that object, and Awake makes it
 * the singleton and fixes AssetsPath. Callers then yield AssetBundleMount or MountLoad from a
 * coroutine, which runs AssetLoadeStreamingAssets to fill the static assetDB. Load and LoadAsset
 * read from assetDB. Unloading first calls SetUnload on an entry, and UnloadAssetDBProcesas later
 * drops the entries whose bundle is gone. A separate static gameObjectCache and small
 * Resources/JSON helpers share the class; most static entry points do nothing or return null until
 * the instance exists.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

//Unityのバンドル用です。
namespace CoreSystem
{
    //---------------------------------------------------
    //外部との窓口
    [AddComponentMenu("Core/AssetLoad")]
    public class AssetLoad : MonoBehaviour
    {
        /// <summary>
        /// Base URL for the HTTP fallback. Awake resets it to "", so only SetStorageMode gives it a
        /// value.
        /// </summary>
        public  string assetURL = "";
        /// <summary>
        /// Set once in Awake from GetAssetsPath2 while LoadHTTP is still false, so at startup it
        /// always holds the Standalone path. GetURI(file) reads it, but AssetLoadeStreamingAssets
        /// recomputes the path on every call.
        /// </summary>
        public static string AssetsPath;
        /// <summary>
        /// Parent directory of Application.dataPath, i.e. the folder holding the player's data
        /// folder.
        /// </summary>
        public static string ProjctName
        { get { return Path.GetDirectoryName(Application.dataPath); } }


        /// <summary>
        /// Chooses between streamingAssetsPath and the Standalone folder, and enables the HTTP
        /// fallback in AssetLoadeStreamingAssets. Awake forces it false, and only SetStorageMode
        /// changes it.
        /// </summary>
        public bool LoadHTTP;
        static AssetLoad _instance = null;
        /// <summary>
        /// Name-to-GameObject store shared statically, so it outlives any one AssetLoad instance.
        /// Values can be null or destroyed objects, and the removal helpers allow for that.
        /// </summary>
        public static Dictionary<string, GameObject> gameObjectCache = new Dictionary<string, GameObject>();
        /// <summary>
        /// Loaded bundles keyed by AssetBundleNames.bundle. Each load coroutine writes here, and
        /// every LoadAsset lookup goes through this key.
        /// </summary>
        public static Dictionary<string, AssetDBElement> assetDB = new Dictionary<string, AssetDBElement>();

        public static readonly string KeyName = "_EditorStreamingAssetsPath";


        void Awake()
        {
            // A second AssetLoad destroys its whole GameObject and returns before touching
            // _instance, so the first instance and its settings stay in place.
            if (_instance != null)
            {
                Destroy(this.gameObject);
                return;
            }
            _instance = this;
            // Keeps the loader alive across scene loads, because assetDB and the static entry
            // points rely on _instance staying set.
            DontDestroyOnLoad(this.gameObject);

            assetURL = "";

            LoadHTTP = false;
            // LoadHTTP was set false on the line before, so this yields StandaloneDataPath()
            // rather than streamingAssetsPath.
            AssetsPath = GetAssetsPath2();

            string  pathx = "";
            // pathx only feeds the log line below.
            if (LoadHTTP)
            {
                pathx = Application.streamingAssetsPath;
            }
            else
            {
                pathx = StandaloneDataPath();
            }
            CDebug.Sys("AssetLoad.Standby = " + pathx);
        }

        /// <summary>
        /// Drops the singleton reference without destroying anything. The next AddAssetLoad builds
        /// a fresh object, and assetDB and gameObjectCache keep their contents.
        /// </summary>
        public static void ClearInstance()
        {
            _instance = null;     
        }

        void Start()
        {

        }


        void Update()
        {

        }

        public static string StandaloneDataPath()
        {
            // Example: dataPath "C:\Game\Game_Data" gives "C:/Game/Standalone", with backslashes
            // turned into forward slashes.
            return (Path.GetDirectoryName(Application.dataPath) + "/Standalone").Replace("\\", "/");
        }
        public static void ClearObjectCache()
        {
            // Destroy does not change the dictionary, so enumerating Keys here is allowed; all
            // entries are cleared after the loop.
            foreach (string k in gameObjectCache.Keys)
            {
                if (gameObjectCache.ContainsKey(k))
                {
                    if (gameObjectCache[k] != null) Destroy(gameObjectCache[k]);
                }
            }
            gameObjectCache.Clear();
        }

        /// <summary>
        /// A missing key does nothing. A present key is removed even when its object is already
        /// null.
        /// </summary>
        public static void RemoveObjectCache(string nm)
        {
            if (gameObjectCache.ContainsKey(nm))
            {
                if (gameObjectCache[nm] != null) Destroy(gameObjectCache[nm]);
                gameObjectCache.Remove(nm);
            }
        }
        public static bool ObjectCacheContainsKey(string nm)
        {
            return gameObjectCache.ContainsKey(nm);
        }

        public static void SetObjectCache(string nm, GameObject obj)
        {
            // Overwrites any existing entry without destroying the GameObject it held.
            gameObjectCache[nm] = obj;
        }
        /// <summary>
        /// Stores each element under name_index. Example: nm "enemy" with three objects gives keys
        /// enemy_0, enemy_1 and enemy_2.
        /// </summary>
        public static void SetObjectCaches(string nm, GameObject[] obj)
        {
            for (int i = 0; i < obj.Length; i++)
            {
                string nn = string.Format("{0}_{1}", nm, i);
                gameObjectCache[nn] = obj[i];
            }
        }

        public static GameObject GetObjectCache(string nm)
        {
            // Indexer access throws KeyNotFoundException for an absent name, so check
            // ObjectCacheContainsKey first.
            return gameObjectCache[nm];
        }
        public static void RemoveObjectCaches(string nm)
        {
            // Walks suffixes _0 through _9 only, matching keys written by SetObjectCaches for the
            // first ten elements.
            for (int i = 0; i < 10; i++)
            {
                string nn = string.Format("{0}_{1}", nm, i);
                RemoveObjectCache(nn);
            }
        }
        //-------------------------------------------------
        //アセット管理を開始します。
        public static void AddAssetLoad()
        {
            // Does nothing while an instance exists. Otherwise the new component's Awake registers
            // itself as _instance.
            if (_instance == null)
            {
                var hm = new GameObject("AssetLoad");
                hm.AddComponent<AssetLoad>();
            }
        }

        //-------------------------------------------------
        //ストレージモードを設定します。
        public static void SetStorageMode(bool b, string url)
        {
            // Ignored when there is no instance. AssetsPath is not recalculated, but later bundle
            // loads pick up the new mode via GetAssetsPath2.
            if (_instance != null)
            {
                _instance._SetStorageMode(b, url);
            }
        }
        void _SetStorageMode(bool b, string url)
        {
            LoadHTTP = b;
            assetURL = url;
        }

        //-------------------------------------------------
        //アセットのパスを取得します。
        public string GetAssetsPath()
        {
            return Application.streamingAssetsPath;
        }

        /// <summary>
        /// Example: LoadHTTP false gives StandaloneDataPath(); LoadHTTP true gives
        /// Application.streamingAssetsPath.
        /// </summary>
        public string GetAssetsPath2()
        {
            string pathx = Application.streamingAssetsPath;
            if (! LoadHTTP)
            {
                pathx = StandaloneDataPath();
            }
            return pathx;
        }

        //アセットキャッシュの掃除
        //使用中では無い物を破棄する。
        void _UnloadAssetDBProcesas()
        {
            // Keys are copied first so entries can be removed inside the loop.
            List<string> ks = new List<string>(assetDB.Keys);
            for (int i = 0; i < ks.Count; i++)
            {
                // Unload(false) runs on every entry. An entry is removed only when its bundle
                // reads null afterwards, so entries that keep a bundle stay cached.
                assetDB[ks[i]].Unload(false);
                if (assetDB[ks[i]].bundle == null)
                {
                    assetDB.Remove(ks[i]);
                }
            }
            CDebug.Sys("UnloadAssetDBProcesas = {0}", assetDB.Count);
        }
        public static void UnloadAssetDBProcesas()
        {
            if (_instance != null)
            {
                _instance._UnloadAssetDBProcesas();
            }
        }
        public void UnloadAssetDB(string file, bool b = false)
        {
            // The file string is parsed into AssetBundleNames to get the bundle key. b is only
            // logged.
            AssetBundleNames rv = new AssetBundleNames(file);
            if (assetDB.ContainsKey(rv.bundle))
            {
                assetDB[rv.bundle].SetUnload();
            }
            CDebug.Sys("AssetLoad.UnloadAssetDB({0}:{1}) = {2}", file, b,  assetDB.Count);
        }
        public  void UnloadAssetDB(AssetBundleNames rv)
        {
          
            // Unknown bundle names are ignored silently, and the log line is written only on a
            // match.
            if (assetDB.ContainsKey(rv.bundle))
            {
                assetDB[rv.bundle].SetUnload();
                CDebug.Sys("AssetLoad.UnloadAssetDB({0}) = {1}", rv.bundle, assetDB.Count);
            }
            
        }
        public void UnloadAssetDBContains(string pd)
        {
            // Matching is by substring. For example, pd "ui" marks every key containing "ui".
            // Matches are collected before any SetUnload call.
            List<string> ls= new List<string>();
            var nmas = assetDB.Keys.ToArray();
            for (int i = 0; i < nmas.Length; i++)
            {
                if (nmas[i].Contains(pd))
                {
                    ls.Add(nmas[i]);
                }
            }
            for (int i = 0; i < ls.Count; i++)
            {
                assetDB[ls[i]].SetUnload();
            }
            CDebug.Sys("AssetLoad.UnloadAssetDBContains({0}) = {1}", pd, assetDB.Count);
        }
        public  void UnloadAssetDBAll()
        {
            foreach (string key in new List<string>(assetDB.Keys))
            {
                // Unload(true) on each entry before the dictionary is cleared.
                assetDB[key].Unload(true);
                assetDB[key] = null;

            }
            assetDB.Clear();
        }

        public static bool IsAssetDB(string pd)
        {
            return assetDB.ContainsKey(pd);
        }
        //アセット解放
        public static void UnloadDBAll()
        {
            // Requires an existing instance; _instance is used without a check.
            _instance.UnloadAssetDBAll();
        }
        //---------------------------------------------------
        //JSON情報
        public static T ReadDataSet<T>() where T : class
        {
            // Resource path is "dataset/" plus the type name. Example: T named ItemTable loads
            // Resources "dataset/ItemTable".
            return ReadDataSet<T>("dataset/" + typeof(T).Name); ;
        }

        public static T ReadDataSet<T>(string name) where T : class
        {
            CDebug.Sys("LoadAsset.ReadDataSet({0}) = {1}", typeof(T), name);
            T kn = null;

            // A missing TextAsset leaves kn null, and so does JSON that converts to null. Either
            // way the error below is logged and null is returned.
            var ts = Resources.Load<TextAsset>(name);
            if (ts != null)
            {
                kn = BinaryLoad.JsonToObject<T>(ts.text);
            }
            if (kn == null)
            {
                Debug.LogError("ReadDataSet.生成失敗= " + name);
            }
            return kn;
        }


        //---------------------------------------------------
        //アセットバンドルのパス情報を取得してロードする。
        public string GetURI(string file, string spath, string saurl)
        {
            string pathx = "";
            if (LoadHTTP)
            {
                if (!string.IsNullOrEmpty(saurl))
                { //直接アドレスが指定してある場合.
                    pathx = saurl + "/" + file;
                }
                else
                {
                    pathx = spath + "/" + file;
                }
            }
            else
            {
                //Androidは、streamingAssetsPathにパスが入っているっぽい。
                if (spath.Contains("://") || spath.Contains(":///"))
                {
                    pathx = spath + "/" + file;
                }
                else
                {
                    pathx = "file:///" + spath + "/" + file;
                }
            }
            return pathx;
        }

        public  string GetURI(string file)
        {
            // Mixes the static AssetsPath fixed in Awake with this instance's assetURL.
            return GetURI(file, AssetsPath, assetURL);
        }



        //Resourceフォルダからロード
        public static T Resource<T>(string fn) where T : UnityEngine.Object
        {
            // A "path:name" form loads all T under path and returns the first one with that exact
            // name, or null. Example: "ui/icons:sword" searches "ui/icons" for an object named
            // "sword". Only the first two colon-separated parts are used.
            if (fn.Contains(":"))
            {
                string[] fns = fn.Split(':');
                return Array.Find(Resources.LoadAll<T>(fns[0]), sprite => sprite.name.Equals(fns[1]));
            }
            else
            {
                return Resources.Load<T>(fn);
            }
        }

        // ----------------------------------------------------
        // AssetBundleをロードする処理。
        public static IEnumerator AssetBundleMount(string file)
        {
            // Must run inside a coroutine. The result lands in assetDB, and the error and message
            // on rv are not passed back to the caller.
            var rv = new AssetBundleNames(file);
            if (_instance != null)
            {
                yield return _instance.AssetLoadeStreamingAssets(rv, false);
            }
            else
            {
                yield break;
            }
        }


        //ロードしたアセットを渡してから解放
        public static IEnumerator MountLoad<T>(string file, Action<T> ac) where T : UnityEngine.Object
        {
            // Order matters: mount, load, invoke the callback, then call SetUnload. The callback
            // gets the asset while the bundle is still registered; it receives null if the mount
            // or load failed.
            var fn = new AssetBundleNames(file);
            if (_instance != null)
            {
                yield return _instance.AssetLoadeStreamingAssets(fn, false);
                var a = _instance.LoadAsset<T>(fn);
                ac.Invoke(a);
                _instance.UnloadAssetDB(fn);
            }
            else
            {
                yield break;
            }
        }
        /// <summary>
        /// Same sequence as the string overload, with a prebuilt AssetBundleNames.
        /// </summary>
        public static IEnumerator MountLoad<T>(AssetBundleNames fn, Action<T> ac) where T : UnityEngine.Object
        {
            if (_instance != null)
            {
                yield return _instance.AssetLoadeStreamingAssets(fn, false);
                var a = _instance.LoadAsset<T>(fn);
                ac.Invoke(a);
                _instance.UnloadAssetDB(fn);
            }
            else
            {
                yield break;
            }
        }

        //ロードしたバンドルを解凍したアセットを解放
        public static void AssetBundleUnMount(string pd, bool b=false)
        {
            if (_instance != null)
            {
                // Forwards to UnloadAssetDB(string), so b has no effect here.
                _instance.UnloadAssetDB(pd );
            }
        }

        public static void AssetBundleUnMountContains(string pd)
        {
            if(_instance != null)
            {
                _instance.UnloadAssetDBContains(pd);
            }
        }


        IEnumerator AssetLoadeStreamingAssets_local(string pat, AssetBundleNames callback)
        {
            // LoadFromFile is synchronous; the method is a coroutine only so the caller can yield
            // it. On success it replaces any existing entry for the bundle.
            var wwwa = AssetBundle.LoadFromFile(pat);
            if (wwwa != null)
            {
                assetDB[callback.bundle] = new AssetDBElement(wwwa);
                callback.message = "LoadAssetBundle.localload(" + callback.bundle + ")= " + pat;
                callback.error = 0;
            }
            else
            {
                // On failure only error is set, so message keeps the caller's previous text.
                callback.error = 1;
            }
            yield break;
        }

        IEnumerator AssetLoadeStreamingAssets_http(string pat, AssetBundleNames callback)
        {
            CDebug.Sys("LoadAsset.LoadAssetBundle = {0}", pat);
            // The using block disposes the request only after GetContent has taken the bundle.
            using (UnityWebRequest dl = UnityWebRequestAssetBundle.GetAssetBundle(pat))
            {
                CDebug.Sys("LoadAsset.LoadAssetBundle.conect = {0}", pat);
                //アクセス開始
                yield return dl.SendWebRequest();

                // An empty error string counts as success.
                if (string.IsNullOrEmpty(dl.error))
                {
                    assetDB[callback.bundle] = new AssetDBElement(DownloadHandlerAssetBundle.GetContent(dl));
                    callback.message = "LoadAssetBundle.download= " + callback.bundle + " -> " + assetDB[callback.bundle];
                    callback.error = 0;
                }
                else
                {
                    callback.message = "LoadAssetBundle.error= " + dl.error;
                    callback.error = 1;
                }
            }
        }

        //バンドルのロード用サブルーチン
        public IEnumerator AssetLoadeStreamingAssets(AssetBundleNames callback, bool ch)
        {
            // Lookup order: an existing assetDB entry just gets SetLoad; otherwise the local asset
            // path, then temporaryCachePath, then assetURL over HTTP when LoadHTTP is on. Each
            // later step runs only if callback.error is still non-zero.
            callback.message = "nothing";
            if (!assetDB.ContainsKey(callback.bundle))
            {
                //ロードされていない場合ロードする。
                callback.message = "LoadAssetBundle.nonload = " + callback.bundle;
                // With LoadHTTP on, this is streamingAssetsPath; otherwise it is the Standalone
                // folder.
                var path = System.IO.Path.Combine(GetAssetsPath2(), callback.bundle);
                //ローカルファイルを呼び出す。
                var tpath = System.IO.Path.Combine(Application.temporaryCachePath, callback.bundle);
                yield return AssetLoadeStreamingAssets_local(path, callback);
                if (callback.error != 0)
                {
                    //キャッシュを調べる。
                    yield return AssetLoadeStreamingAssets_local(tpath, callback);
                }
                if (callback.error != 0 && LoadHTTP)
                {
                    // Builds the URL directly from assetURL, not through GetURI.
                    string pat = assetURL + "/" + callback.bundle;
                    yield return AssetLoadeStreamingAssets_http(pat, callback);
                }
            }
            else
            {
                assetDB[callback.bundle].SetLoad();
                callback.message = "LoadAssetBundle.DB(" + callback.bundle + ")= true";
            }

            CDebug.Sys("LoadAsset.{0}", callback.message);
        }



        //ロードしたアセットを解放
        public static T LoadToUnMount<T>(string fn) where T : UnityEngine.Object
        {
            // Mounts nothing: the bundle must already be in assetDB, otherwise null comes back.
            // SetUnload runs right after the load.
            T rr = null;
            if (_instance != null)
            {
                //ファイル名から、情報を作る。
                AssetBundleNames rvx1 = new AssetBundleNames(fn);
                 rr= _instance.LoadAsset<T>(rvx1);
                _instance.UnloadAssetDB(rvx1);
            }
            return rr;
        }

        //アセット解放リストへの登録
        public static void SetUnMountList(string fn, List<AssetBundleNames> ls)
        {
            // Only records parsed names while an instance exists and ls is non-null. The actual
            // unload happens later in UnMountList.
            if (_instance != null && ls != null)
            {
                AssetBundleNames rvx1 = new AssetBundleNames(fn);
                ls.Add(rvx1);
            }
        }
        //アセットのリストへの解放
        public static void UnMountList(List<AssetBundleNames> ls)
        {
            if (_instance != null)
            {
                // ls must be non-null, since it is enumerated directly.
                foreach(var ks in ls)
                {
                    _instance.UnloadAssetDB(ks);
                }
            }
        }

        //ロードすでにダウンロードが終わってある物を呼び出す。
        public static T Load<T>(string fn) where T : UnityEngine.Object
        {
            // Reads only bundles already in assetDB, and returns null when there is no instance.
            T rr = null;
            if (_instance != null)
            {//ファイル名から、情報を作る。
                AssetBundleNames rv = new AssetBundleNames(fn);
                 rr = _instance.LoadAsset<T>(rv);
            }
            return rr;
        }
        /// <summary>
        /// These overloads use _instance without a check, so the loader must already exist.
        /// </summary>
        public static T Load<T>(string bu, string fn) where T : UnityEngine.Object
        {
            var rv = new AssetBundleNames(bu, fn);
            return _instance.LoadAsset<T>(rv);
        }

        public static T Load<T>(string bu, string fn, string sb) where T : UnityEngine.Object
        {
            var rv = new AssetBundleNames(bu, fn, sb);
            return _instance.LoadAsset<T>(rv);
        }

        public static T Load<T>(AssetBundleNames rv) where T : UnityEngine.Object
        {
            return _instance.LoadAsset<T>(rv);
        }
        //アセット情報呼び出し
        public  T LoadAsset<T>(AssetBundleNames rv) where T : UnityEngine.Object
        {
            // Missing bundles and failed lookups give null plus an error log. Exceptions are
            // caught and logged, so callers only ever see null.
            T rr = null;
            try
            { 
                if (assetDB.ContainsKey(rv.bundle))
                {
                    // With a sub name, all sub-assets of rv.file are loaded and the first one with
                    // that exact name is kept. Example: file "chars" with sub "hero_0" returns the
                    // "hero_0" sprite from that sheet.
                    if (!string.IsNullOrEmpty(rv.sub))
                    { //サブオブジェクトがある場合
                        var cl = assetDB[rv.bundle].bundle.LoadAssetWithSubAssets<T>(rv.file);
                        for (int i = 0; i < cl.Length; i++)
                        {
                            if (cl[i].name == rv.sub)
                            {
                                rr = cl[i];
                                break;
                            }
                        }
                    }
                    else
                    {
                        rr = assetDB[rv.bundle].bundle.LoadAsset<T>(rv.file);
                    }
                }
                if (rr == null)
                {
                     CDebug.SysError("LoadAsset.error = {0}@{1}:{2}", rv.bundle,  rv.file, rv.sub);
                }
            }
            catch (Exception e)
            {
                CDebug.SysError("LoadAsset.error = {0}@{1}:{2} {3}", rv.bundle, rv.file, rv.sub, e.Message);
            }
            return rr;
        }

        //---------------------------------------------------
        //UnityUIのオブジェクトみたいな奴を操作する関係。
        public static void UpdateImage(Image sp, string ff)
        {
            var rv = new AssetBundleNames(ff);
            // An empty string clears the sprite and skips any load.
            if (ff == "")
            {
                sp.sprite = null;
                return;
            }
            // Reloads when the Image has no sprite, or when the Image's own name (sp.name) differs
            // from rv.file.
            if (sp.sprite == null || sp.name != rv.file)
            {
                sp.sprite = Load<Sprite>(rv);
            }
        }

       


    }
}
