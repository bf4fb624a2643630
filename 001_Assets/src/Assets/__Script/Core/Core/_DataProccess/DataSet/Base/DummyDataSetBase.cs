/*
 * Abstract ScriptableObject with an Enabled flag and three callbacks that subclasses must
 * implement.
 */
using UnityEngine;
using CoreSystem;


public abstract class DummyDataSetBase:ScriptableObject {

	public bool Enabled;

	public abstract void AwakeCallBack();
	public abstract void StartCallBack();
	public abstract void LoadCallBack();


}
