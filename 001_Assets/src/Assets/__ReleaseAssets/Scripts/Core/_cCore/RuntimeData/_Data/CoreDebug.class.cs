/*
 * Thin wrappers over Unity's Debug.Log, two of which wrap the text in rich-text color tags, plus a
 * helper that returns a member's name from a lambda.
 */
using UnityEngine;
using System;
using System.Linq.Expressions;

public static class CoreDebug {

	public static void Log(string txt){
		Debug.Log (txt);
	}
	public static void LogRed(string txt){
		Debug.Log ("<color=red>" + txt + "</color>");
	}
	public static void LogGreen(string txt){
		Debug.Log ("<color=green>" + txt + "</color>");
	}

	public static string NameOf<T>(Expression<Func<T>> e)
	{
		// The cast expects a body such as () => someField; any other expression shape throws
		// InvalidCastException.
		return ((System.Linq.Expressions.MemberExpression)e.Body).Member.Name;
	}
}
