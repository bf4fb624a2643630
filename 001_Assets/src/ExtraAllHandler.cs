/*
 * Opens a panel for extra data group 1, counts how many entries are unlocked, and passes the list
 * and counts to ExtraEventHandler. GetButtonDatas turns one entry into display data, blanking the
 * thumbnail and name of locked entries.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using CoreSystem;
using CoreSystem.Expander;
using CoreSystem.SoundManager;
using DG.Tweening;

namespace ExtraScene
{
	public class ExtraAllHandler : CoreMonoBehaviour, IExtraEventHandler
	{
		[SerializeField]
		[SetComponent("panel")]
		private GameObject _panel = null;
		
		[SerializeField]
		[SetComponent("this")]
		private ExtraEventHandler _ExtraEvent = null;


		private void Awake()
		{	
			_panel.SetActive(false);
		}

		private void Start()
		{
		}

		private void Update()
		{
		}

		public void OnShowHide(bool b)
		{
			if(b)OnShow();
			else OnHide();
		}
		
		public void OnShow()
		{
			IsShow = true;
			var ex = ExtraSceneDatas.Instance.GetData(1);
			var ct = GetCount(ex);
			_ExtraEvent.SetData(ex, ct);
			_panel.SetActive(true);
		}
		public void OnHide()
		{
			IsShow = false;
			_panel.SetActive(false);
		}
		
		/// <summary>
		/// Returns {unlocked, total}. An entry counts as unlocked when CheckSceneLog2 accepts its
		/// ids, its first id is "open", or debug switch 0 is on.
		/// </summary>
		public int[] GetCount(List<DataSet.ExtraDataSet> ex)
		{
			int[] ct = new int[2];
			for(int i=0; i< ex.Count; i++)
			{
				var adv = ex[i];
				// Trailing semicolons are trimmed before splitting, so "a;b;" gives the ids a and
				// b.
				var ids = adv.ident.TrimEnd(';').Split(';');
				if(SystemDataSet.Save.advDataControl.CheckSceneLog2(ids) || ids[0]=="open" || GameDatas.debugSwitch[0])
				{
					ct[0]++;
				}
				ct[1]++;
			}
			return ct;
		}


		public ButtonDatas GetButtonDatas(int nx, List<DataSet.ExtraDataSet> dat)
		{
			var bdat = new ButtonDatas();
			bdat.index = nx;
			bdat.exData = dat[nx];
			var a = dat[nx];
			var ids = a.ident.TrimEnd(';').Split(';');
			bdat.ident = ids[0];
			if(SystemDataSet.Save.advDataControl.CheckSceneLog2(ids) || ids[0]=="open" || GameDatas.debugSwitch[0])
			{
				bdat.file = a.thum;
				bdat.name = a.name;
				bdat.view = true;
			}
			else
			{
				bdat.file = "";
				bdat.name = "";
				bdat.view = false;
			}
			
			// now -1 and max 0 are set for every entry, locked or not.
			bdat.now = -1;
			bdat.max = 0;
			return bdat;
		}
	}
}
