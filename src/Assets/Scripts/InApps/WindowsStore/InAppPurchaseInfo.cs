/*
 * Pairs a product id with a Unix time in seconds, and serializes the pair as "id,time;" so that
 * records can be joined end to end into one stored string.
 */
using UnityEngine;

namespace Assets.Scripts.InApps.WindowsStore
{
	public class InAppPurchaseInfo
	{
		private const string _pattern = "{0},{1};";
		
		public InAppPurchaseInfo (string id, int time)
		{
			Id = id;
			Time = time;
		}

		public int Time
		{
			get;
			private set;
		}
		
		public string Id
		{
			get;
			private set;
		}

		public override string ToString ()
		{
			return string.Format(_pattern, Id, Time);
		}
	}
}
