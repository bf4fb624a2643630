/*
 * Declares two class-only attributes that each carry a target string, empty unless given. Also
 * declares an abstract processor base whose OnProcess returns null unless overridden.
 */
using System;
using UnityEngine;
using CoreSystem;

namespace DataSet
{
	[AttributeUsage(AttributeTargets.Class)]
	public class CsvPreDecoderEventAttribute : Attribute
	{
		public string target;

		public CsvPreDecoderEventAttribute()
		{
			this.target = "";
		}
		public CsvPreDecoderEventAttribute(string t)
		{
			this.target = t;
		}
	}
	[AttributeUsage(AttributeTargets.Class)]
	public class CsvPostDecoderEventAttribute : Attribute
	{
		public string target;

		public CsvPostDecoderEventAttribute()
		{
			this.target = "";
		}
		public CsvPostDecoderEventAttribute(string t)
		{
			this.target = t;
		}
	}

	
	public abstract class CsvPrePostProcessBass
	{
		public string target;

		public CsvPrePostProcessBass()
		{
		}
		public virtual object OnProcess(object obj)
		{
			return null;
		}
	
		public virtual object OnProcess(object obj, char spliter)
		{
			// The overload with a separator ignores it and forwards to the one-argument version,
			// so a subclass may override either one.
			return OnProcess(obj);
		}
	}
}
