/*
 * Loads two-column CSV text assets from Resources into a static table keyed by a caller-chosen
 * name, then serves string lookups from it. Initialize must run before LoadResource, and Get
 * returns an empty string for anything not loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System.IO;

namespace CoreSystem
{
    public class CsvResource
    {
        private static Dictionary<string,Dictionary<string, string>> _names;

        public CsvResource()
        {
            
        }

        public static void Initialize()
        {
            _names = new Dictionary<string, Dictionary<string,string>>();
        }

        /// <summary>
        /// A table name that is already present is skipped without reloading; within one file, a
        /// repeated first column makes Dictionary.Add throw.
        /// </summary>
        public static void LoadResource (string tk,string fn) {
            if (!_names.ContainsKey(tk))
            {
                Dictionary<string, string> wk = new Dictionary<string, string>();
                StringReader sr = new StringReader(UnityEngine.Resources.Load<TextAsset>(fn).text);
                while (sr.Peek() != -1)
                {
                    string line = sr.ReadLine();
                    if (line.IndexOf("#") == 0)
                    {
                        Debug.Log(line);
                        continue;
                    }
                    // Only the first two fields are kept, so a value cannot contain a comma; lines
                    // with a single field are dropped.
                    string[] csv = line.Split(','); 
                    if (csv.Length < 2)
                    {
                        continue;
                    }
                    wk.Add(csv[0], csv[1]);
                }
                _names.Add(tk,wk);
            }
        }

        public static string Get(string fn,string tk,bool sp = false) {
            string ret = "";
            if (_names != null && _names.ContainsKey(fn) &&  _names[fn].ContainsKey(tk))
            {
                ret = _names[fn][tk];
                // With sp set, each ';' becomes a newline, so "A;B" gives "A\nB".
                if (sp == true && !string.IsNullOrEmpty(ret))
                {
                    ret = ret.Replace(";", "\n");
                }
            }
            return ret;
        }

    }

}
