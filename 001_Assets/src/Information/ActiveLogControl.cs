/*
 * Keeps a newest-first list of log lines capped at MaxLine entries, 20 unless set by the
 * constructor; only the list is marked for data-contract serialization.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

using CoreSystem;
using UnityEngine;

[DataContract]
public class ActiveLogControl
{
    [DataMember]
    private List<string> _ActiveLog;
    [IgnoreDataMember]
    public List<string> ActiveLog => _ActiveLog;
    [IgnoreDataMember]
    private int MaxLine = 20;
    [IgnoreDataMember]
    public int Count => _ActiveLog.Count;
    public ActiveLogControl()
    {
        _ActiveLog = new List<string>();
    }
    public ActiveLogControl(int n)
    {
        MaxLine = n;
        _ActiveLog = new List<string>();
    }
    public void AddActiveLog(string s)
    {
        // With the cap at 20 and 20 lines stored, the new line goes to index 0 and the oldest, now
        // at index 20, is removed.
        _ActiveLog.Insert(0, s);
        if (_ActiveLog.Count > MaxLine)
        {
            _ActiveLog.RemoveAt(MaxLine);
        }
    }
    public void ClearActiveLog()
    {
        _ActiveLog.Clear();
    }
}
