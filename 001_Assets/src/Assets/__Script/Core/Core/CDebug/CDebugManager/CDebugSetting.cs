using UnityEngine;

/// <summary>
/// デバッグ設定 (Resources/CDebugSetting)
/// </summary>
[CreateAssetMenu(menuName = "CoreSystem/Create CDebugSetting", fileName = "CDebugSetting")]
public class CDebugSetting : ScriptableObject
{
	/// デバッグメニュー(LoadScreen)を起動時に追加するかどうか
	public bool DebugMenu;
}
