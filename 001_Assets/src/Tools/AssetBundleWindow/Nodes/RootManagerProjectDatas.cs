/*
 * Holds the editor session state saved as JSON: the open project file path relative to the Unity
 * project root, the open node file name, the directory tree file, the system settings, and the
 * edit save of every open node file. The path properties derive paths from Application.dataPath
 * and these fields, with backslashes turned into forward slashes. Node saves are keyed by file
 * name without extension, and the update and get methods strip the directory and extension from
 * their argument to form that key.
 */
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;

/**
 * ルートマネージャーのプロジェクトデータセーブ
 * 
 * 
 * 20200221
 * 
 * 拡張子：rmdata
 * 
 * 
 * 
 * EditorTempDatasは、現在編集しているノードの情報のセーブ。このデータをJSONにする方針に
 * 
 */

namespace CoreSystem.RootManager {
    /// <summary>
    /// ルートマネージャーとエディタが共用で使用する、エディタの設定データ
    /// 
    /// JSONにしてもらったエディタ設定データを読み込む
    /// 現在開いているプロジェクトのファイルを開く。
    /// </summary>
    [DataContract]
    public class RootManagerEditorTempDatas
    {
        /// <summary>
        /// 開いているファイル。
        /// 
        /// フルパスではなく一つ下からのパスが入る。
        /// </summary>
        [DataMember]
        public string currentProjectFile;



        /// <summary>
        /// 現在開いてるノードエディタファイル名（拡張子抜き）
        /// </summary>
        [DataMember]
        public string currentFileName;


        /// <summary>
        /// ディレクトリ解析ツリーファイル
        /// </summary>
        [DataMember]
        public string openDirectorys;

        [DataMember]
        public NodeEditSystemData system;

        /// <summary>
        /// ノード
        /// </summary>
        [DataMember]
        public NodeEditDataSaves node;


        /// <summary>
        /// 現在開いてるプロジェクト名（拡張子抜き） 
        /// </summary>
        [IgnoreDataMember]
        public string CurrentProjectName {
            get {
                // Gives only the name of the folder containing Assets; for example, dataPath
                // "C:/Work/Game/Assets" gives "Game".
                return Path.GetFileName(Path.GetDirectoryName(UnityEngine.Application.dataPath)).Replace("\\", "/");
            }
        }

        [IgnoreDataMember]
        public string CurrentProjectRoot {
            get {
                // Gives the same folder as a full path ending in a slash, such as "C:/Work/Game/".
                // CurrentProject prepends it and its setter strips it.
                return (Path.GetDirectoryName(UnityEngine.Application.dataPath) + "/").Replace("\\", "/");
            }
        }


        /// <summary>
        /// 現在開いているプロジェクトのシステムデータのフォルダ位置
        /// </summary>
        [IgnoreDataMember]
        public string CurrentProjectSystem {
            get {
                // Joins the project folder name and the relative path; for example, "Game" and
                // "Proj/main.rmdata" give "Game/Proj/main.rmdata".
                return (CurrentProjectName + "/" + currentProjectFile).Replace("\\", "/");
            }
        }

        /// <summary>
        /// 現在開いてるプロジェクトのパス
        /// </summary>
        [IgnoreDataMember]
        public string CurrentProject {
            get {
                var ret = "";

                if (!string.IsNullOrEmpty(currentProjectFile)) {

                    // データフォルダ位置をファイル位置
                    ret = CurrentProjectRoot + currentProjectFile;
                    ret = ret.Replace("\\", "/");

                }


                return ret;
            }


            set {
                // Replace removes the root wherever it appears, so a forward-slash path under the
                // root is stored relative: "C:/Work/Game/Proj/main.rmdata" becomes
                // "Proj/main.rmdata". A backslash path does not match and is stored whole.
                currentProjectFile = value.Replace(CurrentProjectRoot, "");
            }
        }

        /// <summary>
        /// 現在開いてるプロジェクトのデータが存在するフォルダ
        /// </summary>
        /// <returns></returns>
        public string GetCurrentProjectDirectory() {
            var ret = "";
            // Falls back to the project root when no project file is open; otherwise returns the
            // folder of the full project file path.
            if (string.IsNullOrEmpty(currentProjectFile)) {
                ret = CurrentProjectRoot;
            }
            else {
                ret = Path.GetDirectoryName(CurrentProject);
            }
            return ret;
        }




        /// <summary>
        /// 現在開いてるノードファイル名
        /// </summary>
        [IgnoreDataMember]
        public string CurrentFile {
            get {
                return GetDataPath(currentFileName);
            }
            set {
                // Keeps only the bare name, so "C:/x/Stage1.json" becomes "Stage1", which is also
                // the key used in node.
                currentFileName = Path.GetFileNameWithoutExtension(value);
            }
        }

        /// <summary>
        /// 現在のプロジェクトのノードデータのパス取得
        /// </summary>
        /// <returns></returns>
        public string GetDataPath(string pp) {
            var ret = "";
            if (!string.IsNullOrEmpty(pp)) {

                // Builds a root-relative path beside the project file with the extension forced to
                // .json; for example, "Proj/main.rmdata" and pp "Stage1" give "Proj/Stage1.json".
                ret = Path.GetDirectoryName(currentProjectFile) + "/" + Path.GetFileNameWithoutExtension(pp) + ".json";
            }
            return ret;
        }




        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RootManagerEditorTempDatas() {


            currentProjectFile = "";
            currentFileName = "";

            openDirectorys = "";

            system = new NodeEditSystemData();

            node = new NodeEditDataSaves();

        }

        /// <summary>
        /// エディタデータのノード更新
        /// </summary>
        /// <param name="fn"></param>
        /// <param name="nd"></param>
        public void NodeDataUpdate(string fn, NodeEditData nd) {

            if (!string.IsNullOrEmpty(fn)) {
                var fpn = Path.GetFileNameWithoutExtension(fn);
                // Only an existing entry is replaced and an unknown name is ignored, so new files
                // must be added through NodeEditDataSaves.RemoveAdd.
                if (node.ContainsKey(fpn)) {
                    node[fpn] = new NodeEditDataSave(nd);
                }
            }
        }

        /// <summary>
        /// エディタデータのノード更新
        /// </summary>
        /// <param name="nd"></param>
        public void NodeDataUpdate(NodeEditData nd) {

            // The key comes from the editor data's own nodeName rather than a separate argument.
            if (!string.IsNullOrEmpty(nd.nodeName)) {
                var fpn = Path.GetFileNameWithoutExtension(nd.nodeName);
                if (node.ContainsKey(fpn)) {
                    node[fpn] = new NodeEditDataSave(nd);
                }
            }
        }

        /// <summary>
        /// ノード情報セーブの取得
        /// </summary>
        /// <param name="fn"></param>
        /// <returns></returns>
        public NodeEditDataSave GetNodeData(string fn) {

            NodeEditDataSave ret = null;
            if (!string.IsNullOrEmpty(fn)) {
                var fpn = Path.GetFileNameWithoutExtension(fn);
                if (node.ContainsKey(fpn)) {
                    ret = node[fpn];
                }
            }

            return ret;

        }

        /// <summary>
        /// 現在開いてるノード情報セーブを取得する
        /// </summary>
        /// <returns></returns>
        public NodeEditDataSave GetNodeData() {

            NodeEditDataSave ret = null;
            // currentFileName is used as the key directly, because the CurrentFile setter already
            // stored it without directory or extension.
            if (!string.IsNullOrEmpty(currentFileName)) {

                if (node.ContainsKey(currentFileName)) {
                    ret = node[currentFileName];
                }

            }
            return ret;
        }



        /// <summary>
        /// ノードデータベースのセット
        /// </summary>
        public void SetNodeDB() {

            // Must be called after node changes before system.FindGuid can see them, since NodeDB
            // holds rebuilt copies rather than a live view.
            system.SetNodeDB(node);
        }
    }

    /// <summary>
    /// エディタの読み込み行列
    /// </summary>
    [DataContract]
    public class NodeEditDataSaves : Dictionary<string, NodeEditDataSave> {

        /// <summary>
        /// 上書きの出来るAdd
        /// </summary>
        /// <param name="rk"></param>
        /// <param name="da"></param>
        public void RemoveAdd(string rk, NodeEditData da) {
            RemoveAdd(rk, new NodeEditDataSave(da));
        }



        /// <summary>
        /// 上書きの出来るAdd
        /// </summary>
        /// <param name="rk"></param>
        /// <param name="da"></param>
        public void RemoveAdd(string rk, NodeEditDataSave da) {
            // Removing first lets Add succeed for an existing key, so the call overwrites instead
            // of throwing. A null key still throws ArgumentNullException.
            if (ContainsKey(rk)) {
                Remove(rk);
            }
            Add(rk, da);
        }


    }


}
