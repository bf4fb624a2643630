/*
 * Splits a line on spaces into a leading token and up to 20 trimmed values, with nulls after them;
 * "move 1 2" gives token "move", value[0] "1" and value[1] "2".
 */
using UnityEngine;

public class ParseSsv {
	public string token;
	public string[] value = new string[20];
	public ParseSsv(){
		
	}

	public ParseSsv(string str)
	{
		txtProcess (str);
	}

	public void txtProcess(string str)
	{
		string[] a = str.Split (' ');

		token = a[0].Trim ();
		value = new string[20];
		for (int i = 0; i < 20; i++) {
			if(i < a.Length-1){
				value [i] = a [i + 1].Trim ();
			}else{
				value [i] = default(string);
			}
		}
	}
}
