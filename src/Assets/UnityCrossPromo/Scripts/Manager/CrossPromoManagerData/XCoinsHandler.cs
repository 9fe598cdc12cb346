/*
 * Keeps the player's cross-promo coin total in memory and in user storage, and raises
 * XCoinsUpdated after every change. Initialize hooks two sources: loyalty results from
 * UCPBinding.LoyaltySuccess replace the total, while timer payouts from UCPTimer add to it. Both
 * paths save UserStorage before they update Xcoins and raise the event.
 */
using UnityEngine;
using System;
using Assets.Scripts.Progress.User;
using Assets.Scripts.Shared;
using Assets.UnityCrossPromo.Scripts;
using Assets.UnityCrossPromo.Scripts.Timer;

namespace Assets.UnityCrossPromo.Scripts.Manager.CrossPromoManagerData
{
	public class XCoinsHandler : UnitySingleton<XCoinsHandler>
	{
		/// <summary>
		/// Generic event payload. XCoinsUpdated carries the new coin total in SomeObject.
		/// </summary>
		public class UCP_EventArgsGeneric<T> : EventArgs
		{
			public T SomeObject { get; set; }
		}

		public event System.EventHandler<XCoinsHandler.UCP_EventArgsGeneric<int>> XCoinsUpdated;

		private void OnXcoinsUpdated(int totalValue)
		{
			// Copying the delegate first keeps the null check and the call on the same subscriber
			// list.
			System.EventHandler<XCoinsHandler.UCP_EventArgsGeneric<int>> handler = XCoinsUpdated;
			if (handler != null)
			{
				UCP_EventArgsGeneric<int> args = new UCP_EventArgsGeneric<int>()
				{
					SomeObject = totalValue
				};
				handler(this, args);
			}
		}

		public int Xcoins { get; private set; }

		public void Initialize()
		{
			UCPTimer.Instance.TimeActionPerformed += ModifyLoyalty;

			UCPBinding.LoyaltySuccess += this.UpdateLoyalty;
			UCPBinding.GetLoyalty();

			// -1 marks that no loyalty result has arrived yet. ModifyLoyalty adds onto this value,
			// so a payout of 5 before then gives 4.
			this.Xcoins = -1;
		}

		public void ChangeLoyalty(int loyalty)
		{
			UCPBinding.ChangeLoyalty(loyalty);
		}

		public void UpdateLoyalty(int loyalty, int uncheckedLoyalty) //просто синхронизация 
		{
			UserStorage.Instance.XCoins.Synchronize(loyalty, uncheckedLoyalty);
			UserStorage.Instance.Save();

			Xcoins = loyalty;

			OnXcoinsUpdated(Xcoins);
		}

		public void ModifyLoyalty(int loyalty) //добавление коинов
		{
			UserStorage.Instance.XCoins.Modify(loyalty);
			UserStorage.Instance.Save();

			Xcoins += loyalty;

			OnXcoinsUpdated(Xcoins);
		}

		/// <summary>
		/// Reads the stored synchronized value from UserStorage, not the in-memory Xcoins.
		/// </summary>
		public int GetXCoinsCount()
		{
			return UserStorage.Instance.XCoins.SynchronizedValue;
		}

		private void OnDestroy()
		{
			// Unhooks the static event so the destroyed handler is no longer called.
			UCPBinding.LoyaltySuccess -= this.UpdateLoyalty;
		}
	}
}
