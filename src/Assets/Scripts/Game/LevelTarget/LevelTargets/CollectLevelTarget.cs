/*
 * Runs a collect-items objective: LevelData lists item types with amounts, and the level is won
 * once every listed type has been fully collected. Init builds one CollectItemView per listed type
 * from a loaded prefab, keys the views by object type and hands them to the HUD bar. Process
 * decrements the matching view on each collection event, awards a bonus when a type finishes and
 * fires OnTargetReached once all are done. Report keys come from the enum name, for example
 * remained_GemRed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Game.LevelTarget.LevelTargets;
using Assets.Scripts.Game.UI.HudElements.LevelTargetBars;
using Assets.Scripts.GameData;
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
	class CollectLevelTarget : BaseLevelTarget
	{
		private CollectLevelTargetBar _levelTargetBar;

		/// <summary>
		/// One view per object type; a duplicate type in data.CollectItems makes Dictionary.Add
		/// throw.
		/// </summary>
		private Dictionary<ObjectTypeEnum, CollectItemView> _collectItems;

		public override Dictionary<string, object> ObjectivesRemaining
		{
			get
			{
				var result = new Dictionary<string, object>();

				foreach (var kvp in _collectItems)
				{
					var key = string.Format("remained_{0}", kvp.Key.ToString());
					var value = kvp.Value.Amount;

					result.Add(key, value);
				}

				return result;
			}
		}

		public bool IsCollectItemsContainsKey(ObjectTypeEnum objectType)
		{
			return _collectItems.ContainsKey(objectType);
		}

		public override void Init(LevelData data)
		{
			base.Init(data);

			_collectItems = new Dictionary<ObjectTypeEnum, CollectItemView>();
			var item = UnityEngine.Resources.Load(Configuration.Strings.UriCollectItemView, typeof(CollectItemView));
			foreach (var collectItem in data.CollectItems)
			{
				var objectType = Helper.ConvertToObjectType(collectItem.ItemType);
				var instance = UnityEngine.Object.Instantiate(item) as CollectItemView;
				instance.Initialize(collectItem);
				_collectItems.Add(objectType, instance);
			}

			UnitySingleton<LevelObjectiveHint>.Instance.InitObjectiveHint(data);

			// _levelTargetBar is assigned only in InitHudControllerElements, so that must have run
			// by this point.
			_levelTargetBar.AddCollectItems(_collectItems.Values.ToList());

			InitStartPlayerProperties();
		}

		public override void InitHudControllerElements()
		{
			HudController.addLevelTargetBar(LevelTargetEnum.Collect);

			_levelTargetBar = (CollectLevelTargetBar)HudController.LevelTargetBar;

			HudController.UpdateLevelTargetLogo(Configuration.Strings.GetHudTargetIconName(LevelTargetEnum.Collect));

			base.InitHudControllerElements();
		}

		public override void Process(object sender, BaseGameObjectEventArgs e)
		{
			if (e.Info == "Game Object collected Event")
			{
				var gemObjectType = e.GemObjectSender.ObjectType;

				// Types not in the list and types already collected are ignored, so amounts stop
				// dropping once a type is complete.
				if (_collectItems.ContainsKey(gemObjectType) && _collectItems[gemObjectType].IsCollected == false)
				{
					_collectItems[gemObjectType].Amount--;
					_collectItems[gemObjectType].PlayScaleAnimation();

					// The bonus is given once per type, on the collection that makes IsCollected
					// true, not on every decrement.
					if (_collectItems[gemObjectType].IsCollected)
					{
						AddObjectiveBonus();
					}

					if (IsTargetReached())
					{
						if (OnTargetReached != null)
						{
							OnTargetReached();
						}

						UnSubscribe();
						if (LevelRestriction == LevelRestrictionEnum.Time)
						{
							HudController.Timer.Pause();
						}
						MovesLeft = Moves;
					}
				}
			}

			// The hint check runs for every event, not only for collections.
			UnitySingleton<LevelObjectiveHint>.Instance.IsNeedShowObjectiveHintCollect(_collectItems);

			base.Process(sender, e);
		}

		public override bool IsTargetReached()
		{
			// With no listed items the loop is skipped and the target counts as reached.
			foreach (var item in _collectItems)
			{
				if (item.Value.IsCollected == false)
				{
					return false;
				}
			}

			return true;
		}

		private void OnObjectiveHint()
		{
		}

		public override void InitStartObjectives()
		{
			StartObjectives = new Dictionary<string, object>();

			// Reads the current Amount values, so it yields starting counts only if called before
			// any item is collected.
			foreach (var kvp in _collectItems)
			{
				var key = string.Format("start_{0}", kvp.Key.ToString());
				var value = kvp.Value.Amount;

				StartObjectives.Add(key, value);
			}
		}

	}
}
