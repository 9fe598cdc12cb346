using System;
using System.Collections;
using System.Collections.Generic;
using Assets.UnityCrossPromo.Actions;
using Assets.UnityCrossPromo.Scripts.Button;
using Assets.UnityCrossPromo.Scripts.Log;
using Assets.UnityCrossPromo.Scripts.Manager;
using UnityEngine;

namespace Assets.UnityCrossPromo.Scripts.WebFiles
{
	/// <summary>
	/// The cross-promo web content: the action list page, kept in the cache folder so that it is
	/// still available without a connection; the icons of the promoted games, which
	/// UCPButtonHandler rotates on the X-coins button; and the announcement banners shown between
	/// levels.
	/// </summary>
	public class UCPWebPagesHandler : MonoBehaviour
	{
		private const string CacheFolder = "/Cache/CrossPromo";
		private const string ActionListFileName = "/crosspromo_window.html";

		private static UCPWebPagesHandler _instance;

		private readonly List<Texture> _buttons = new List<Texture>();

		private bool _actionListIsAvailable;

		/// <summary>
		/// Raised with the new state whenever the action list becomes available or stops being so.
		/// </summary>
		public event Action<bool> ActionListAvailabilityStateChanged;

		public static UCPWebPagesHandler Instance
		{
			get
			{
				if (_instance == null)
				{
					var obj = new GameObject("Singleton: UCPWebPagesHandler");
					_instance = obj.AddComponent<UCPWebPagesHandler>();
				}
				return _instance;
			}
		}

		/// <summary>
		/// True once the action list page has been downloaded, or a copy of it from an earlier
		/// launch is in the cache folder.
		/// </summary>
		public bool ActionListIsAvailable
		{
			get { return _actionListIsAvailable; }
		}

		/// <summary>
		/// Icons of the promoted games in the order the server lists its buttons; empty until the
		/// first buttons arrive.
		/// </summary>
		public List<Texture> Buttons
		{
			get { return _buttons; }
		}

		private string CachePath
		{
			get { return CrossPromoManager.Instance.StorageDataPath + CacheFolder; }
		}

		private void Awake()
		{
			if (_instance == null)
			{
				_instance = this;
			}
			else
			{
				Destroy(gameObject);
			}
			DontDestroyOnLoad(gameObject);
		}

		public void Initialize()
		{
			UCPController.Instance.UCPControllerButtonsReceived += OnButtonsReceived;
		}

		/// <summary>
		/// Downloads the action list page into the cache folder. When the download fails, the copy
		/// from an earlier launch is used if there is one.
		/// </summary>
		public void DownloadPagesOrGetFromCache()
		{
			StartCoroutine(DownloadActionList());
		}

		/// <summary>
		/// Opens the action list for the signed-in player; does nothing while it is not available.
		/// </summary>
		public void OpenActionList()
		{
			if (!_actionListIsAvailable)
			{
				UCPLog.Instance.Log("OpenActionList", "action list is not available");
				return;
			}
			UCPBinding.OpenCrosspromoActionsList(GetParams());
		}

		/// <summary>
		/// Picks the next announcement, loads its banner and, once the banner is there, tells the
		/// server that the announcement was shown. Without an announcement it does nothing.
		/// </summary>
		public void ShowAnnouncementAction()
		{
			UCPAnnouncementAction action = UCPBinding.ChooseAnnouncementAction();
			if (action == null)
			{
				return;
			}
			StartCoroutine(ShowAnnouncement(action));
		}

		#region Action list

		private IEnumerator DownloadActionList()
		{
			string url = UCPBinding.GetCrosspromoActionsListUrl(GetParams());
			if (string.IsNullOrEmpty(url))
			{
				SetActionListAvailable(false);
				yield break;
			}

			var www = new WWW(url);
			yield return www;

			if (www.error == null)
			{
				// The new page replaces the whole cache folder, so no file of an older page stays.
				if (CrossPromoManager.Instance.DirectoryExists(CachePath))
				{
					CrossPromoManager.Instance.DeleteDirectory(CachePath);
				}
				CrossPromoManager.Instance.CreateDirectory(CachePath);
				CrossPromoManager.Instance.WriteAllBytes(CachePath + ActionListFileName, www.bytes);
				UCPLog.Instance.Log("DownloadActionList", "action list saved: " + url);
				SetActionListAvailable(true);
			}
			else
			{
				bool cached = CrossPromoManager.Instance.DirectoryExists(CachePath);
				UCPLog.Instance.Warning("DownloadActionList", "www.error: " + www.error + (cached ? ", using the cached page" : ", no cached page"));
				SetActionListAvailable(cached);
			}
		}

		private void SetActionListAvailable(bool state)
		{
			if (_actionListIsAvailable == state)
			{
				return;
			}
			_actionListIsAvailable = state;

			var handler = ActionListAvailabilityStateChanged;
			if (handler != null)
			{
				handler(state);
			}
		}

		/// <summary>
		/// The player's parameters for the action list address, as the controller sends them with
		/// its requests.
		/// </summary>
		private string GetParams()
		{
			return string.Format("uid={0}&_anonymous={1}", Uri.EscapeDataString(UCPController.Instance.UID ?? string.Empty), UCPController.Instance.Anonymous ? 1 : 0);
		}

		#endregion

		#region Buttons

		private void OnButtonsReceived(UCPButton[] buttons)
		{
			StartCoroutine(DownloadButtons(buttons));
		}

		/// <summary>
		/// The icons replace the old ones all at once when every download has ended; an icon that
		/// fails to load is left out.
		/// </summary>
		private IEnumerator DownloadButtons(UCPButton[] buttons)
		{
			var icons = new List<Texture>();
			foreach (UCPButton button in buttons)
			{
				if (string.IsNullOrEmpty(button.ButtonNormalUrl))
				{
					continue;
				}
				var www = new WWW(button.ButtonNormalUrl);
				yield return www;

				if (www.error == null)
				{
					icons.Add(www.texture);
				}
				else
				{
					UCPLog.Instance.Warning("DownloadButtons", "url: " + button.ButtonNormalUrl + " www.error: " + www.error);
				}
			}
			_buttons.Clear();
			_buttons.AddRange(icons);
		}

		#endregion

		#region Announcements

		private IEnumerator ShowAnnouncement(UCPAnnouncementAction action)
		{
			if (action.Texture == null)
			{
				if (string.IsNullOrEmpty(action.BannerHref))
				{
					action.OnTextureLoadFail("no banner");
					yield break;
				}
				var www = new WWW(action.BannerHref);
				yield return www;

				if (www.error != null)
				{
					UCPLog.Instance.Warning("ShowAnnouncement", "banner " + action.BannerHref + " www.error: " + www.error);
					action.OnTextureLoadFail(www.error);
					yield break;
				}
				action.Texture = www.texture;
				action.OnTextureLoadSuccess();
			}

			UCPLog.Instance.Log("ShowAnnouncement", "banner.id : " + action.ID);
			UCPBinding.ReadAction(action.ID);
		}

		#endregion
	}
}
