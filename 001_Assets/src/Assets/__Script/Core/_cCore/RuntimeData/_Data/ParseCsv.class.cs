/*
 * Splits a line on commas into a fixed 20-slot array of trimmed fields; fields past the 20th are
 * dropped and missing ones become null.
 */
using UnityEngine;

public class ParseCsv {
	public string[] value = new string[20];
	public ParseCsv(){
		
	}

	public ParseCsv(string str)
	{
		txtProcess (str);
	}

	public void txtProcess(string str)
	{
		string[] a = str.Split (',');
		for (int i = 0; i < 20; i++) {
			if(i < a.Length){
				value [i] = a [i].Trim ();
			}else{
				value [i] = default(string);
			}
		}
	}
}
