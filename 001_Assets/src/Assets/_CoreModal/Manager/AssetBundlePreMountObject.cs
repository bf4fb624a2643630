/*
 * Asset listing the bundle names to mount before a modal starts and to unmount after it ends; the
 * list starts empty.
 */
using UnityEngine;

/// <summary>
/// モーダル開始前にマウントし、終了後にアンマウントするバンドルの一覧 (Resources/AssetBundlePreMount)
/// </summary>
[CreateAssetMenu(menuName = "CoreSystem/Create AssetBundlePreMount", fileName = "AssetBundlePreMount")]
public class AssetBundlePreMountObject : ScriptableObject
{
	public string[] mount = new string[0];
}
