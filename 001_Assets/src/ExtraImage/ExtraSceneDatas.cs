/*
 * Loads every kept row of the extra_dataset CSV into ExtraDataSet records and filters them by type
 * for the extra screens. ReadDataSet keeps one shared copy, while direct construction loads the
 * CSV again.
 */
using System.Collections.Generic;
using System.Linq;

using DataSet;
using CoreSystem;
using UnityEngine;

public class ExtraSceneDatas
{
    public static ExtraSceneDatas Instance = null;

    public List<ExtraDataSet> _ExtraData = null;
    public int _idx = 0;
    public static ExtraSceneDatas ReadDataSet()
    {
        Instance = Instance ?? new ExtraSceneDatas();
        return Instance;
    }

    public ExtraSceneDatas()
	{
        _ExtraData = new List<ExtraDataSet>();
        BinaryLoad.LoadCsv("extra_dataset", (dat) =>
        {
            // Rows with an empty ident column are skipped and use no index, so index counts kept
            // rows only.
            if(!string.IsNullOrEmpty(dat[1])){
                 
                ExtraDataSet dataset = new ExtraDataSet();
                dataset.index = _idx++;
                dataset.type = int.Parse(dat[0]);
                dataset.ident = dat[1];
                dataset.name_jp = dat[2];
                dataset.name_us = dat[3];
                dataset.thum = dat[4];
                dataset.file = dat[5];
                // Columns 6 to 25 fill data[0] to data[19], so each kept row needs at least 26
                // columns.
                for(int i = 0; i < 20; i++)
                {
                    dataset.data[i] = dat[i+6];
                }
                _ExtraData.Add(dataset);
            }
        });
        Debug.Log("_ExtraData = " + _ExtraData.Count);
    }
    //type条件でリスト返す
    public List<ExtraDataSet> GetData(int n)
    {
        // Returns a new list in CSV order holding only entries whose type equals n; it is empty,
        // not null, when nothing matches.
        List<ExtraDataSet> ED = new List<ExtraDataSet>();
        if(_ExtraData != null){
            foreach(ExtraDataSet d in _ExtraData){
                if (d.type == n)
                {
                    ED.Add(d);
                }
            }
        }
        return ED;
    }
}
