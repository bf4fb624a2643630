/*
 * Holds a serializable callback request: a function name, its option strings, a return flag, label
 * strings and a test mode, with a copy constructor that duplicates both lists.
 */
namespace CoreSystem.AdvSystem
{
	using UnityEngine;
	using UnityEngine.UI;
	using UnityEngine.Serialization;
	using System.Collections.Generic;
	
	using System.Runtime.Serialization;

    [DataContract]
    public class ViewCallbackEventData {
		[DataMember]
		public string func;
		[DataMember]
		public List<string> option;

		[DataMember]
		public bool returnType;
		[DataMember]
        public List<string> label;

        [DataMember]
        public int testMode;
        
		public ViewCallbackEventData() {
			func = "";
			option = new List<string>();  returnType = false;   label = new List<string>();
            testMode = -1;
		}

		public ViewCallbackEventData(ViewCallbackEventData d) {
			func = d.func;
			// New List instances are built, so editing this copy's option or label leaves d
			// unchanged; a null list in d throws ArgumentNullException.
			option = new List<string>(d.option);
			returnType = d.returnType;
			label = new List<string>(d.label);
            testMode = d.testMode;
        }
	}
}
