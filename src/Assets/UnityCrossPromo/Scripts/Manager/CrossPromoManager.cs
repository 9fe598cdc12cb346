/*
 * Acts as the game's single entry point to the cross-promo feature. Initialize reads the platform
 * build setting once and, only when it is on, starts the controller, coin, web page, button,
 * storage, log and authorization singletons. Most public calls check that flag and do nothing, or
 * return null or -1, when cross-promo is off, so Initialize must run first. Coin requests go out
 * through UCPBinding to the controller, and coin totals come back through XCoinsHandler and the
 * XCoinsUpdated event that this class re-exposes. The server and file helpers pass straight
 * through to shared app services.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using Assets.Scripts.Server;
using Assets.Scripts.Shared;
using Assets.Scripts.Settings.Application;
using Assets.Scripts.Engine.UserFileSystem;
using Assets.Scripts.Progress.User;
using Assets.UnityCrossPromo.Scripts;
using Assets.UnityCrossPromo.Scripts.WebFiles;
using Assets.UnityCrossPromo.Scripts.Parameters;
using Assets.UnityCrossPromo.Scripts.Log;
using Assets.UnityCrossPromo.Scripts.Manager.CrossPromoManagerData;
using ContextEngine = Assets.Scripts.Shared.UnitySingleton<Assets.UnityCrossPromo.Scripts.Manager.CrossPromoManagerData.XCoinsHandler>;

namespace Assets.UnityCrossPromo.Scripts.Manager
{
	public class CrossPromoManager : UnitySingleton<CrossPromoManager>
	{
		public const bool UnityDebugging_WebPages = false;
		private const bool Unitydebugging_Logs = true;
		/// <summary>
		/// False until Initialize reads the build setting; nearly every member below checks it.
		/// </summary>
		private bool _isCrossPromoActive = false;
		/// <summary>
		/// Set only by Initialize when cross-promo is active, and stays null otherwise.
		/// </summary>
		public UCPLog UcpLog;

		/// <summary>
		/// Subscriptions go straight onto XCoinsHandler's own event, so handlers get the new total
		/// in SomeObject each time loyalty is synchronized or modified.
		/// </summary>
		public event System.EventHandler<XCoinsHandler.UCP_EventArgsGeneric<int>> XCoinsUpdated
		{
			add { XCoinsHandler.Instance.XCoinsUpdated += value; }
			remove { XCoinsHandler.Instance.XCoinsUpdated -= value; }
		}

		#region Properties

		public GameObject ButtonXCoins
		{
			get
			{
				// Returns null while cross-promo is inactive.
				return !_isCrossPromoActive ? null : UCPButtonHandler.Instanse.ButtonXCoins;
			}
			set
			{
				// When inactive, the supplied button is hidden and a log entry is written instead
				// of storing the button.
				if (!_isCrossPromoActive)
				{
					value.SetActive(false);
					const string errorMsg = "Can not set the object - cross-promo is not activated!";
					UCPLog.Instance.Log("set ButtonXCoins", errorMsg);
				}
				else
				{
					UCPButtonHandler.Instanse.ButtonXCoins = value;
				}
			}
		}

		public bool IsCrossPromoActive
		{
			get { return _isCrossPromoActive; }
		}

		#endregion

		#region Public members

		public void Initialize()
		{
			_isCrossPromoActive = PlatformBuildSettings.Current.IsCrossPromoActive;

			if (!_isCrossPromoActive)
			{
				return;
			}

			// UCPController starts before XCoinsHandler because XCoinsHandler.Initialize uses
			// UCPBinding, and UCPBinding's static constructor then subscribes to the controller's
			// events.
			UCPController.Instance.Initialize();
			XCoinsHandler.Instance.Initialize();
			UCPWebPagesHandler.Instance.Initialize();
			UCPButtonHandler.Instanse.Initialize();
			UCPStorage.Instance.Init();

			UCPLog.Instance.Initialize(Unitydebugging_Logs);
			UcpLog = UCPLog.Instance;

			AuthorizationController.Instance.Initialize();

			const string logMessage = "CrossPromo is activated!";
			UCPLog.Instance.Log("Cross-promo init", logMessage);
		}

		#endregion

		#region Service

		public string HttpText
		{
			// Test servers are reached over plain http, and all others over https.
			get { return ServerConstants.IsTestServer ? "http" : "https"; }
		}

		public bool IsLogged
		{
			get { return ServerTools.Instance.IsLogged; }
		}

		public string AccessToken
		{
			get { return ServerTools.Instance.AccessToken; }
		}

		public string UserId
		{
			get { return ServerTools.Instance.User.Id; }
		}

		public object StorageDataPath { get { return AppSettings.StorageDataPath; } }

		public string UCPHost
		{
			get { return ServerConstants.UCPHost; }
		}

		public string AutorizationUrl
		{
			get { return ServerConstants.AutorizationUrl; }
		}

		public void WriteAllBytes(string newFilePath, byte[] contents)
		{
			File.WriteAllBytes(newFilePath, contents);
		}

		public bool DirectoryExists(string filePath)
		{
			return Directory.Exists(filePath);
		}

		public void CreateDirectory(string filePath)
		{
			Directory.CreateDirectory(filePath);
		}

		public void DeleteDirectory(string filePath)
		{
			Directory.DeleteDirectory(filePath);
		}


		/// <summary>
		/// Unity calls this both when focus is gained and when it is lost. Loyalty is synchronized
		/// in both cases, while actions are fetched again only when focus returns.
		/// </summary>
		private void OnApplicationFocus(bool focus)
		{
			if (!_isCrossPromoActive)
			{
				return;
			}

			SynchronizeLoyalty();

			if (focus)
			{
				UCPBinding.GetActions();
			}
		}

		#endregion

		#region Loyalty Coins transactions

		public void Logout()
		{
			if (_isCrossPromoActive)
			{
				AuthorizationController.Instance.OnLogout();
				// Login runs right after the logout is handled, so a new session is set up at
				// once.
				AuthorizationController.Instance.Login();
			}
		}

		public void Login()
		{
			if (_isCrossPromoActive)
			{
				AuthorizationController.Instance.Login();
			}
		}

		public void LevelCompleted(int levelNumber, int time, int score)
		{
			if (_isCrossPromoActive)
			{
				// Example: for levels 10, 15 and 20, (level-10)%5 is 0, so an announcement shows
				// if the internet is reachable. Level 12 gives 2 and shows nothing, and levels
				// below 10 never show one.
				const int firstMidrollLevel = 10;
				const int everyLevelsCount = 5;
				// The level sent is one above levelNumber, so level 0 is reported as 1.
				var parametrs = new LevelCompleteParameters(levelNumber + 1, time, score);
				UCPBinding.LevelComplete(parametrs);

				if (levelNumber >= firstMidrollLevel)
				{
					int differentMidrollLevel = (levelNumber - firstMidrollLevel) % everyLevelsCount;

					if (Application.internetReachability != NetworkReachability.NotReachable && differentMidrollLevel == 0)
					{
						UCPWebPagesHandler.Instance.ShowAnnouncementAction();
					}
				}
			}
		}

		#endregion

		#region XCoins
		public void OpenActionList()
		{
			if (_isCrossPromoActive)
			{
				UCPWebPagesHandler.Instance.OpenActionList();
			}
		}

		public int GetXcoinsTotalValue()
		{
			// -1 means cross-promo is off. XCoinsHandler also holds -1 until its first loyalty
			// result arrives.
			return _isCrossPromoActive ? ContextEngine.Instance.Xcoins : -1;
		}

		public void GetLoyalty()
		{
			if (_isCrossPromoActive)
			{
				UCPBinding.GetLoyalty();
			}
		}

		public void ChangeLoyalty(int loyalty)
		{
			if (_isCrossPromoActive)
			{
				XCoinsHandler.instance.ChangeLoyalty(loyalty);
			}
		}

		public void SynchronizeLoyalty()
		{
			if (_isCrossPromoActive)
			{
				UCPBinding.SynchronizeLoyalty();
			}
		}

		public void SynchronizeLoyaltyWithDelay(float delay)
		{
			if (_isCrossPromoActive)
			{
				// Runs as a coroutine on this object. The wait uses scaled game time, and the
				// coroutine stops if this GameObject is deactivated or destroyed.
				StartCoroutine(PrivateSynchronizeLoyaltyWithDelay(delay));
			}
		}

		/// <summary>
		/// No check is made after the wait, because SynchronizeLoyalty tests the active flag
		/// itself.
		/// </summary>
		IEnumerator PrivateSynchronizeLoyaltyWithDelay(float delay)
		{
			yield return new WaitForSeconds(delay);
			SynchronizeLoyalty();
		}
		#endregion

	}
}
