/*
 * Defines a node's serializable exit record, holding a choice name, a tool memo and a target guid,
 * and an editable node built from an existing node.
 */
using System.Runtime.Serialization;
using System.Runtime.Serialization.Json;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using Ionic.Zlib;

namespace CoreSystem.RootManager {
	[DataContract]
	public class OutNodes {
		[DataMember] public string name;		// 対話選択肢
		[DataMember] public string memo;		// ツール用のメモ
		[DataMember] public string guid;		// guid

		public OutNodes() {
			name	= "";
			memo	= "";
			guid	= "";
		}

		public OutNodes(string n) {
			name	= n;
			memo	= "";
			guid	= "";
		}

		public OutNodes(string n, string g) {
			name	= n;
			memo	= "";
			guid	= g;
		}

		public OutNodes(OutNodes d) {
			name	= d.name;
			memo	= d.memo;
			guid	= d.guid;
		}
	}

	[DataContract]
    public class RootManagerDataNodeEdit : RootManagerDataNode {
        /// <summary>
        /// id and guid are copied here; setData copies the remaining fields.
        /// </summary>
        public RootManagerDataNodeEdit(RootManagerDataNode d) {
			id			= d.id;
			guid		= d.guid;

			setData(d);
        }
    }
}
