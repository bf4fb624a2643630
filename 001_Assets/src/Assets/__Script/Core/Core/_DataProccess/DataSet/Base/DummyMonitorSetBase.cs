using UnityEngine;


/// <summary>
/// デバッグ用のデータ監視（有効なら GameStarter から1秒毎に UpdateCallBack が呼ばれる）
/// </summary>
public abstract class DummyMonitorSetBase:ScriptableObject {

	public bool Enabled;

	public abstract void UpdateCallBack();


}
