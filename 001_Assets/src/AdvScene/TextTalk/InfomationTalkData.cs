/*
 * Loads talk lines for information cut-ins from a CSV and queues them for display. ReadData turns
 * each row into an InfomationTalkDataSet. GetData collects every row with a given key and position
 * and flattens each one into a comma-joined "image,file,name,text..." string in the current
 * language. SetInformationCutin pushes each of those strings into InformationCutinControl's queue,
 * together with a dialog index and a prefab name that defaults to "cutwin".
 */
using System.Collections.Generic;
using CoreSystem;
using System;

public class InfomationTalkDataSet
{

	public string key;
	public int pos;
	public string image;
	public string file;
	public string name_jp;
	public string name_us;

	public List<string> text_jp;
	public List<string> text_us;

    /// <summary>
    /// Chosen by TextResource.mode; any mode other than "jp" or "us" falls back to the Japanese
    /// name.
    /// </summary>
    public string name {
        get{
            string result = name_jp;

			switch (TextResource.mode){
				case "jp":
					result = name_jp;
					break;
				case "us":
					result = name_us;
					break;
			}

			return result;
        }
    }
    
	/// <summary>
	/// Same language rule as name; returns the live list, not a copy.
	/// </summary>
	public List<string> text {
        get{
            List<string> result = text_jp;

			switch (TextResource.mode){
				case "jp":
					result = text_jp;
					break;
				case "us":
					result = text_us;
					break;
			}

			return result;
        }
    }

	public InfomationTalkDataSet(){
		key = "";
		pos = 0;
		image = "";
		file = "";
		name_jp = "";
		name_us = "";

		text_jp = new List<string>();
		text_us = new List<string>();
	}

	/// <summary>
	/// Example: image "a", file "null", name "Ann", text ["Hi","Bye"] gives "a,null,Ann,Hi,Bye". A
	/// text page that contains a comma would split into two pages when the view splits the string.
	/// </summary>
	public string GetData(){
		string result = "";

		result = string.Format("{0},{1},{2}",image,file,name);

		for (int i=0;i<text.Count;i++){
			result += "," + text[i];
		}

		return result;
	}

}

public class InfomationTalkData
{

	List<InfomationTalkDataSet> _datas;

	public InfomationTalkData(){
		_datas = new List<InfomationTalkDataSet>();
	}

	public void ReadData(string fn)
	{
		string idx = "";
		InfomationTalkDataSet d = null;

		BinaryLoad.LoadCsv3(fn,(dat)=>{
			
			// A row with an empty key column inherits the previous row's key, so continuation rows
			// group under the last named key.
			if (!string.IsNullOrEmpty(dat[0]))
				idx = dat[0];

			d = new InfomationTalkDataSet();
			d.key = idx;
			// An empty position becomes 0; any other non-numeric value makes int.Parse throw.
			d.pos = string.IsNullOrEmpty(dat[1])? 0:int.Parse(dat[1]);
			// Empty columns become the literal string "null", which InfoCutinsView treats as
			// absent.
			d.image = string.IsNullOrEmpty(dat[2])? "null":dat[2];
			d.file  = string.IsNullOrEmpty(dat[3])? "null":dat[3];

			d.name_jp = string.IsNullOrEmpty(dat[4])? "null":dat[4];

			if (!string.IsNullOrEmpty(dat[5])){
				// Each '|' separates text pages; "Hi|Bye" becomes two entries.
				string[] txt = dat[5].Split('|');
				d.text_jp.AddRange(txt);
			}

			d.name_us = string.IsNullOrEmpty(dat[6])? "null":dat[6];

			if (!string.IsNullOrEmpty(dat[7])){
				string[] txt = dat[7].Split('|');
				d.text_us.AddRange(txt);
			}

			_datas.Add(d);
		});

		UnityEngine.Debug.Log("_datas = " + _datas.Count);
	}

	public List<string> GetData(string k,int p=0)
	{
		List<string> result = new List<string>();

		if (_datas!=null)
		foreach (InfomationTalkDataSet d in _datas)
		{
			
			// Several rows can match; they are returned in file order, and no match returns an
			// empty list.
			if (d.key == k && d.pos == p)
			{
				result.Add(d.GetData());
			}
		}

		return result;
	}

	public void SetInformationCutin(string k,int p,int id,string s = "cutwin")
	{
		List<string> result = GetData(k,p);

		for (int i=0;i<result.Count;i++){
			InformationCutinControl.QueueInfo( id, result[i] ,s );
		}
	}

	/// <summary>
	/// Uses position 0.
	/// </summary>
	public void SetInformationCutin(string k,int id,string s = "cutwin")
	{
			List<string> result = GetData(k);

			for (int i=0;i<result.Count;i++){
				InformationCutinControl.QueueInfo( id, result[i] ,s );
			}
	}

}
