/*
 * Holds the game's save data as a data-contract graph: GameDataSaveSet wraps one SaveSet plus a
 * backup string, and a static reference gives global access to the most recently constructed
 * wrapper. GetInstance creates the wrapper on first use, while Instance only reads through it and
 * yields null until something has constructed one. SaveSet groups each subsystem's save object and
 * two version strings, and its constructor fills each with a fresh default.
 */
using System.Runtime.Serialization;

using CoreSystem;
using CoreSystem.AdvSystem;
using CoreSystem.RootManager;

namespace CoreSystem
{
    [DataContract]
    public class GameDataSaveSet
    {
        [DataMember]
        public SaveSet datas;
        [DataMember]
        public string backup;

        [IgnoreDataMember]
        static GameDataSaveSet _instance = null;
        public static GameDataSaveSet GetInstance()
        {
            if(_instance == null)
            {
                _instance = new GameDataSaveSet();
            }
            return _instance;
        }

        [IgnoreDataMember]
        public static SaveSet Instance
        {
            get
            {
                if (_instance == null)
                {
                    return null;
                }
                return _instance.datas;
            }
        }

        public GameDataSaveSet()
        {
            // Every construction overwrites the shared reference, so a later new GameDataSaveSet()
            // replaces what Instance returns.
            _instance = this;
            datas = new SaveSet();
            backup = "";
        }

        //ファイルで保存するデータ
        [DataContract]
        public class SaveSet
        {
            [DataMember]
            public UserDataSet userDataSet;
            [DataMember]
            public UserControlDataSet userControlDataSet;
            [DataMember]
            public RootManagerSaveSet rootManagerSaveSet;
            [DataMember]
            public AdvDataControlUser advDataControlUser;
            [DataMember]
            public string systemVersion;
            [DataMember]
            public string gameVersion;
            [DataMember]
            public UserGameData userGameData;
            public SaveSet()
            {
                rootManagerSaveSet = new RootManagerSaveSet();
                advDataControlUser = new AdvDataControlUser();
                userDataSet = new UserDataSet();
                userControlDataSet = new UserControlDataSet();
                userGameData = new UserGameData();
                systemVersion = "";
                gameVersion = "";
            }
            public void Clear()
            {
            }
            /// <summary>
            /// Resets only the adventure state: it releases locks, leaves recollection mode and
            /// clears the scene log, and leaves the other sets untouched.
            /// </summary>
            public void ClearFlag()
            {
                advDataControlUser.SetLockRelease();
                advDataControlUser.RecollectionMode = false;
                advDataControlUser.ClearSceneLog();
            }
        }
    }
}
