/*
 * Defines the system-wide save record and the per-user game progress record, both serialized
 * through data contracts. SystemDataSet publishes, in the static Save property, the instance most
 * recently built by its default constructor or passed through Update. It also seeds its flags
 * through DefaultNodeEventClass when that type can be found. UserGameData keeps its values in
 * private fields marked as data members and exposes them through properties that the serializer
 * ignores.
 */
using System;
using UnityEngine;

namespace CoreSystem
{
    using Save = SystemDataSet;
    using AdvData = CoreSystem.AdvSystem.AdvDataControlSystem;

    using System.Runtime.Serialization;

    #region SystemSave Manager 

    [DataContract]
    public class SystemDataSet
    {
        /// <summary>
        /// Static and ignored by serialization, so it is shared process-wide and never written into
        /// a save.
        /// </summary>
        [IgnoreDataMember]
        public static SystemDataSet Save { get; set; }

        /// <summary>
        /// AdvSystem関連
        /// </summary>
        [DataMember] public AdvData advDataControl;

        [DataMember] public DataFlagSet Flg;

        /// <summary>
        /// 保存用データの（生成）
        /// </summary>
        public SystemDataSet()
        {
            // Runs first, so Save points at this instance even while its fields are still null and
            // before the flag initializer below sees it.
            Update();
            advDataControl = new AdvData();
            Flg = new DataFlagSet();
            Type ty = null;
            ty = Type.GetType("CoreSystem.RootManager.DefaultNodeEventClass");
            if (ty != null)
                (Activator.CreateInstance(ty) as RootManager.RootManagerEvent).InitializationSystemFlags(Flg, this);
        }

        /// <summary>
        /// Copies d without calling Update, so the copy does not replace Save; d must not be null.
        /// </summary>
        public SystemDataSet(SystemDataSet d)
        {
            advDataControl = new AdvData(d.advDataControl);
            Flg = new DataFlagSet(d.Flg);
        }

        public object OnTestOutPut()
        {
            return this;
        }

        public void Update()
        {
            Save = this;
        }
    }
    #endregion

    # region UserSave Global Managemnnt Class 

    /// <summary>
    /// ゲームデータ
    /// </summary>
    [DataContract]
    public class UserGameData
    {
        /// <summary>
        /// Only these private fields are serialized and the public properties below are ignored, so
        /// renaming a field changes the stored data while renaming a property does not.
        /// </summary>
        [DataMember] private int _difficulty;
        [DataMember] private int _difficulty2;
        [DataMember] private int _gameMode;
        [DataMember] private bool _tutorial;
        [DataMember] private int _transfers;
        [DataMember] private int _chapter;
        [DataMember] private string _title; 
        [DataMember] private int _progress;
        [DataMember] private int _clears;


        [IgnoreDataMember]
        public int difficulty { get { return _difficulty; } set { _difficulty = value; } }
        [IgnoreDataMember]
        public int difficulty2 { get { return _difficulty2; } set { _difficulty2 = value; } }
        [IgnoreDataMember]
        public int gameMode { get { return _gameMode; } set { _gameMode = value; } }
        [IgnoreDataMember]
        public bool tutorial { get { return _tutorial; } set { _tutorial = value; } }
        [IgnoreDataMember]
        public int transfers { get { return _transfers; } set { _transfers = value; } }
        [IgnoreDataMember]
        public int chapter { get { return _chapter; } set { _chapter = value; } }
        [IgnoreDataMember]
        public string title { get { return _title; } set { _title = value; } }
        [IgnoreDataMember]
        public int progress { get { return _progress; } set { _progress = value; } }
        [IgnoreDataMember]
        public int clears { get { return _clears; } set { _clears = value; } }

        public UserGameData()
        {
            _difficulty = 0;
            _difficulty2 = 0;
            _gameMode = 0;
            _tutorial = false;
            _transfers = 0;
            _chapter = 0;
            _title = "";
            _progress = 0;
            _clears = 0;
        }

        public UserGameData(UserGameData dat)
        {
            Set(dat);
        }

        /// <summary>
        /// dat must not be null; all nine fields are overwritten, with the title string shared by
        /// reference.
        /// </summary>
        public void Set(UserGameData dat)
        {
            _difficulty = dat._difficulty;
            _difficulty2 = dat._difficulty2;
            _gameMode = dat._gameMode;
            _tutorial = dat._tutorial;
            _transfers = dat._transfers;
            _chapter = dat._chapter;
            _title = dat._title;
            _progress = dat._progress;
            _clears = dat._clears;
        }
    }
    #endregion
}
