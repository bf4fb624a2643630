using UnityEngine;

namespace CoreSystem
{
	/// <summary>
	/// リスト生成タグ
	/// </summary>
	[DisallowMultipleComponent]
    public class ListObjectCreator : MonoBehaviour
    {

	}

}
