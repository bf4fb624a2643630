/*
 * Stores one string per control in PlayerPrefs under the subclass _key prefix followed by the
 * inspector _sid, so instances with different _sid values keep separate entries.
 */
using UnityEngine;

namespace CoreSystem.Expander
{
    public class ValueSavedBaseControl : MonoBehaviour
    {
        [SerializeField]
        protected string _sid = "";
        protected virtual string _key { get { return ""; } }

        void Awake()
        {

        }

        void Start()
        {

        }

        protected string GetSave()
        {
            return PlayerPrefs.GetString(_key+_sid);
        }

        protected void SetSave(string dat)
        {
            PlayerPrefs.SetString(_key + _sid, dat);
        }

        /// <summary>
        /// Writes the default only when no entry exists yet, so readers can call it before GetSave
        /// without losing a stored value.
        /// </summary>
        protected void CheckSave(string n="")
        {
            if(!PlayerPrefs.HasKey(_key + _sid))
            {
                PlayerPrefs.SetString(_key + _sid, n);
            }
        }
    }
}
