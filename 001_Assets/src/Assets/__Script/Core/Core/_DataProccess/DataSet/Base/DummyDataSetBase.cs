using LitJson;
using UnityEngine;
using CoreSystem;
using CoreSystem.Skill;


public abstract class DummyDataSetBase:ScriptableObject {

	public bool Enabled;

	public abstract void AwakeCallBack();
	public abstract void StartCallBack();
	public abstract void LoadCallBack();


}
