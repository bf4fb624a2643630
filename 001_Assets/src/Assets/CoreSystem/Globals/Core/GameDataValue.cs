/*
 * Owns the in-memory user save set and its header, moving them between disk, PlayerPrefs and a
 * JSON backup held inside the save set. Loading replaces the whole saves object, while saving
 * stamps the current game and system versions and writes header and saves together through
 * BinaryLoad. The header's attach data and productName are filled through SetAttach before saving,
 * and GetSaveDataAttach reads only a file's header to build the entry shown for it. User flags are
 * seeded or cleared by a DefaultNodeEventClass created by reflection, when that type exists.
 */
using System;
using Newtonsoft.Json;
using UnityEngine;
using static CoreSystem.GameDatas;

namespace CoreSystem
{
    using Save = UserDataSet;
    using ControlSave = UserControlDataSet;
    using DataContract = System.Runtime.Serialization.DataContractAttribute;
    using DataMember = System.Runtime.Serialization.DataMemberAttribute;
    using IgnoreDataMember = System.Runtime.Serialization.IgnoreDataMemberAttribute;

    /// <summary>
    /// グローバルスペースで保存するデータを統括管理
    /// </summary>
    [DataContract]
    public class GameDataValue : GameDatasData<GameDataSaveSet>, IGameDataValue, IGameDataSystem
    {
        /// <summary>
        /// Not serialized; it is built by the constructor and only receives active save info
        /// through SetSaveInfomationData.
        /// </summary>
        [IgnoreDataMember]
        SaveInfomationBase saveInfomationBase;

        [DataMember]
        GameDataSaveSetHeader header;

        public GameDataValue(GameDataSaveSet o) : base()
        {
            saves = o;
            header = new GameDataSaveSetHeader();
            saveInfomationBase = new SaveInfomationBase();
        }

        public void LoadData(string name)
        {
            saves = BinaryLoad.ReadToJsonSaveData(name);
        }

        public void SaveData(string name)
        {
            // Versions are taken from the live GameDatas singleton at save time, so a file records
            // the build that wrote it.
            saves.datas.gameVersion = GameDatas.Instance.gameVersion;
            saves.datas.systemVersion = GameDatas.Instance.systemVersion;
            SaveData(name, false);
        }

        public void SaveData(string name, bool d)
        {
            BinaryLoad.WriteToJsonSaveData(header, saves, name);
        }

        public void LoadDataPf(string name)
        {
            saves = BinaryLoad.GetPlayerPrefs<GameDataSaveSet>(name, saves);
        }

        /// <summary>
        /// データのスタートアップ
        /// </summary>
        public void Start()
        {
            saves.datas.userDataSet.Start();
            InitializationUserFlags(saves.datas.userDataSet);
        }

        public void Loaded(bool load)
        {
            saves.datas.userDataSet.OnLoaded(load);
        }

        public void ClearFlags()
        {
            ClearUserFlags();
        }

        /// <summary>
        /// 添付データを追加
        /// </summary>
        public void SetAttache(object c)
        {
            // Unlike SetAttach, this leaves productName and image as they were.
            header.attache = new UserSavedataAttach((UserSavedataAttach)c);
        }

        /// <summary>
        /// 添付データを追加
        /// </summary>
        public void SetAttach(string name, object att, byte[] sp)
        {
            // productName doubles as the encryption key for the header's strings and as the value
            // CheckSaveUnique compares to Application.productName.
            header.productName = name;
            header.attache = new UserSavedataAttach((UserSavedataAttach)att);
            // A null sp keeps the previous thumbnail rather than clearing it.
            if (sp != null) {
                header.image = sp;
            }
            CDebug.Sys("SetAttacheData => {0}", header.attache);
        }

        /// <summary>
        /// 添付情報を更新
        /// </summary>
        public void SetSaveInfomationData(object at, bool pt)
        {
            saveInfomationBase.SetActiveSaveInfomation((UserSavedataAttach)at, pt);
        }

        /// <summary>
        /// 添付データを取得
        /// </summary>
        public object GetAttach()
        {
            // Creates an empty attach on first read, so callers never receive null.
            header.attache = header.attache ?? new UserSavedataAttach();
            CDebug.Sys("GameDataValue.Get = {0}", header.attache);
            return header.attache;
        }

        /// <summary>
        /// back側にjson形式で保存
        /// </summary>
        public void Stor()
        {
            // Only datas is snapshotted; the backup string itself lives in saves and is
            // overwritten on each call.
            saves.backup = BinaryLoad.ObjectToJson(saves.datas, false);
            CDebug.Sys("GameDataValue.Stor = {0}", saves.backup.Length);
        }

        /// <summary>
        /// back側から復元
        /// </summary>
        public void Restor()
        {
            CDebug.Sys("GameDataValue.Restor = {0}", saves.backup != null ? saves.backup.Length : 0);
            if (saves.backup != null)
            {
                // A null or empty backup leaves datas untouched, so Restor before any Stor changes
                // nothing apart from the log.
                if (saves.backup.Length  > 0)
                {
                    saves.datas = BinaryLoad.JsonToObject<GameDataSaveSet.SaveSet>(saves.backup);
                }
            }
        }

        /// <summary>
        /// 選択したセーブデータのみを取得
        /// </summary>
        public object GetSaveDataAttach(string filename)
        {
            GameDataSaveSetHeader head = null;
            GameDatas.SaveLoadAttach atta = null;
            try
            {
                // Reads only the file's header; any exception thrown while reading or using it is
                // logged below and the method returns null.
                head = BinaryLoad.ReadToJsonSaveHead(filename);

                // A header written under another product name gives a null result, except in debug
                // builds, where every readable header is accepted.
                if (CheckSaveUnique(head.productName) || Debug.isDebugBuild)
                {
                    atta = new GameDatas.SaveLoadAttach(new UserSavedataAttach(head.attache), head.image);
                }
            }
            catch(Exception e)
            {
                Debug.LogWarning("セーブデータの破損または差異(" + filename + ")" + e);
            }
            return atta;
        }

        /// <summary>
        /// 新しく作成したセーブデータ
        /// </summary>
        public object GetSaveDataAttachNew()
        {
            // Builds the entry from the in-memory header, for a save not yet on disk.
            return new GameDatas.SaveLoadAttach(new UserSavedataAttach(header.attache), header.image);
        }

        /// <summary>
        /// ユニークチェック
        /// </summary>
        public bool CheckSaveUnique(string name)
        {
            return name == Application.productName;
        }

        /// <summary>
        /// ユーザーフラグインスタンス
        /// </summary>
        public void InitializationUserFlags(UserDataSet us)
        {
            CDebug.Sys("GameDataValue.InitializationUserFlags");
            Type ty = null;
            // The event class is looked up by name at runtime; if it is not found, the user flags
            // are left as they are.
            ty = Type.GetType("CoreSystem.RootManager.DefaultNodeEventClass");
            if (ty != null) (Activator.CreateInstance(ty) as RootManager.RootManagerEvent)
                    .InitializationUserFlags(saves.datas.userControlDataSet.Flg, us);
        }

        public void ClearUserFlags()
        {
            Debug.Log("ClearUserFlags".Cyan());
            Type ty = null;
            ty = Type.GetType("CoreSystem.RootManager.DefaultNodeEventClass");
            if (ty != null) (Activator.CreateInstance(ty) as RootManager.RootManagerEvent).ClearUserFlags();
        }
    }
}
