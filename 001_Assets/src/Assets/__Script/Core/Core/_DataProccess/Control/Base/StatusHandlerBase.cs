/*
 * Abstract base for components that take their data through SetData, with a helper that restarts a
 * single tracked coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using CoreSystem;

public abstract class StatusHandlerBase : CoreMonoBehaviour {

	Coroutine _coroutine;

	public abstract void SetData(params object[] obj);

	public virtual void InitData(params object[] obj){}

	public virtual void SetData(){}

	protected void StopStartCoroutine(IEnumerator em)
	{
		// Only the most recently started coroutine is tracked, so starting a new one stops the
		// previous one.
		if (_coroutine != null) {
			StopCoroutine (_coroutine);
		}
		_coroutine = StartCoroutine (em);
	}

	protected bool IsSetData<T>(T dat, params object[] obj)
	{
		// With no extra arguments, dat is forwarded to SetData as a one-element array and false is
		// returned.
		if (obj.Length == 0) {
			SetData (new object[]{ dat });
			return false;
		}
		return true;
	}
}
