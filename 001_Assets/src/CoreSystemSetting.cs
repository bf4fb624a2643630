/*
 * Editor-creatable asset holding a network-mode flag and a URL string.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "CoreSystem/Create CoreSystemSetting", fileName = "CoreSystemSetting")]
public class CoreSystemSetting : ScriptableObject
{
	public bool NetworkMode;
	public string Url = "";
}
