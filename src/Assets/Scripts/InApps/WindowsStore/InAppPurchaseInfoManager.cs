/*
 * Tracks which product ids were bought within the last 24 hours, and keeps them in PlayerPrefs as
 * a joined string of "id,time;" records. Loading at construction drops records older than the
 * period and rewrites the stored string. Adding a record stamps it with the current Unix time and
 * saves again. An id counts as available only while no record for it remains in memory.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.InApps.WindowsStore
{
	public class InAppPurchaseInfoManager
	{
		private const string _inAppPurchaseInfoKey = "InAppPurchaseInfo";
		private string _inAppPurchaseInfoData;
		private ArrayList InAppPurchaseInfoStorage = new ArrayList();
		private int InAppReductionPeriod = 24*60*60; //sec
		
		public InAppPurchaseInfoManager ()
		{
			LoadInAppPurchaseInfo();
		}

		private void LoadInAppPurchaseInfo ()
		{
			_inAppPurchaseInfoData = PlayerPrefs.GetString(_inAppPurchaseInfoKey, string.Empty);
			string[] inAppPurchaseInfoItems = _inAppPurchaseInfoData.Split(';');
			// Each record ends in ';', so Split leaves an empty last element and the loop stops
			// one short. An empty stored string gives one element and so no iterations.
			for (int i = 0; i < (inAppPurchaseInfoItems.Length - 1); i++)
			{
				string[] inAppPurchaseInfoItem = inAppPurchaseInfoItems[i].Split(',');
				string id = inAppPurchaseInfoItem[0];
				int time = int.Parse(inAppPurchaseInfoItem[1]);
				// For example, a record 90000 seconds old is over the 86400 limit and is dropped.
				if ((this.GetUnixTime() - time) <= InAppReductionPeriod)
				{
					InAppPurchaseInfo info = new InAppPurchaseInfo(id, time);
					InAppPurchaseInfoStorage.Add (info);
				}
				
				RefreshDataString();
			}
		}

		public InAppPurchaseInfo GetInAppPurchaseInfo (string id)
		{
			foreach (InAppPurchaseInfo info in InAppPurchaseInfoStorage)
			{
				if (info.Id == id)
					return info;
			}
			
			return null;
		}
		
		public bool InAppAvailable (string id)
		{
			if (GetInAppPurchaseInfo (id) != null)
			    return false;
			else
				return true;
		}
		
		public void AddInAppPurchaseInfo (string id)
		{
			InAppPurchaseInfo info = new InAppPurchaseInfo(id, GetUnixTime());
			InAppPurchaseInfoStorage.Add (info);
			RefreshDataString();
		}

		private void RefreshDataString ()
		{
			_inAppPurchaseInfoData = string.Empty;
			foreach (InAppPurchaseInfo info in InAppPurchaseInfoStorage)
			{
				_inAppPurchaseInfoData += info.ToString();
			}
			
			PlayerPrefs.SetString(_inAppPurchaseInfoKey, _inAppPurchaseInfoData);
		}

		private int GetUnixTime()
		{
			return ((int) (System.DateTime.UtcNow - new System.DateTime(1970, 1, 1)).TotalSeconds);
		}

	}
}
