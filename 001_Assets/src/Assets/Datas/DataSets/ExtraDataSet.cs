/*
 * Holds one entry of extra content: identifiers, file names, names in two languages, and a list of
 * data strings pre-filled with 20 empty slots.
 */
using System.Collections.Generic;
using CoreSystem;
using UnityEngine;
using UnityEngine.UI;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace DataSet
{
	[DataContract]
	public class ExtraDataSet
	{
		public int	index;
		public int type;
		public string	ident;
		public string	thum;
		public string	file;
		public string	name_jp;
		public string	name_us;
		public List<string>	data;

		private int _dataCount;
		
		public string name
		{
			get
			{
				var n = name_jp;
				// Mode "us" selects name_us; any other mode falls back to name_jp.
				switch(TextResource.mode)
				{
					case "jp": n = name_jp; break;
					case "us": n = name_us; break;
				}
				return n;
			}
		}
		
		public int dataCount
		{
			get
			{
				// -1 marks the count as not yet computed; after the first read, the cached count
				// no longer follows changes to data.
				if(_dataCount == -1)
				{
					_dataCount = 0;
					foreach(var d in data)
					{
						if(!string.IsNullOrEmpty(d))
						{
							_dataCount++;
						}
					}
				}
				return _dataCount;
			}
		}
		
		
		public ExtraDataSet()
		{
			this.index = 0;
			this.type = -1;
			this.ident = "";
			this.file = "";
			this.name_jp = "";
			this.name_us = "";
			this.data = new List<string>();
			for(int i=0;i<20;i++) this.data.Add("");
			_dataCount = -1;
		}
	}
}
