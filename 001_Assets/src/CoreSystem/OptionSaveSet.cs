/*
 * Holds persistent settings in three ways. OptionSaveSet keeps one static OptionDataSet, shared by
 * every instance and stored in PlayerPrefs under a key the caller gives. GameDatasData<T> holds
 * one T that BinaryLoad moves to and from JSON files or PlayerPrefs. InstancedDataSet<T> keeps a
 * lazily created static T for each closed type.
 */
using UnityEngine;
using CoreSystem;
using System.Runtime.Serialization;
using System.Diagnostics;
using System;

namespace CoreSystem {
    [DataContract]
    public class OptionSaveSet {
        [IgnoreDataMember]
        public static OptionDataSet Save;

        public OptionSaveSet() {
            // Each construction replaces the shared static set with defaults, so LoadDataPf must
            // come after construction, not before.
            Save = new OptionDataSet();
        }

        public void SaveDataPf(string name, bool d) {
            BinaryLoad.SetPlayerPrefs<OptionDataSet>(name, Save);
        }

        public void LoadDataPf(string name) {
            // The current Save is passed along with the key, and the result replaces it.
            Save = BinaryLoad.GetPlayerPrefs<OptionDataSet>(name, Save);
        }
        
    }

    [DataContract]
    public class GameDatasData<T> where T : class, new() {
        [DataMember]
        public T saves;

        public void LoadData(string name) {
            saves = BinaryLoad.ReadToJsonSave<T>(name);
        }

        public void SaveData(string name) {
            SaveData(name, false);
        }

        public void SaveData(string name, bool d) {
            BinaryLoad.WriteToJsonSave(saves, name);
        }

        public void SaveDataPf(string name, bool d) {
            BinaryLoad.SetPlayerPrefs<T>(name, saves);
        }

        public void LoadDataPf(string name) {
            saves = BinaryLoad.GetPlayerPrefs<T>(name, saves);
        }

        /// <summary>
        /// Calls compile away outside editor builds, and even there the dump runs only when d is
        /// true.
        /// </summary>
        [Conditional("UNITY_EDITOR")]
        public void ToDumpJson(string name, bool d) {
            if (d) {
                BinaryLoad.DumpJson(saves, name);
            }
        }
    }

    [Obsolete]
    [DataContract]
    public abstract class InstancedDataSet<T> where T : class, new() {
        [IgnoreDataMember]
        private static T _saveSet;

        [IgnoreDataMember]
        public static T Save { get { return _saveSet; } }

        public static T GetSaveSet() {
            // The first call creates T; Save stays null until GetSaveSet or SetSaveSet runs,
            // separately for each closed generic type.
            _saveSet = _saveSet ?? Activator.CreateInstance<T>();
            return _saveSet;
        }

        public static void SetSaveSet(T o) {
            _saveSet = o;
        }
    }
    
}
