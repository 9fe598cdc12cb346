/*
 * Runs a fill-the-bar objective: the player must collect a set number of gems of the bar's current
 * color, and doing that TargetLevel times wins the level. The bar color is picked at random from
 * the colors that LevelData's spawn settings can produce. A new color is picked each time the bar
 * fills. Process reacts to two events: damage-start spawns a particle flying to the HUD logo for
 * gems of the current color, and collection advances the count. TargetFilledBarAmount counts down
 * from TargetLevel, so it doubles as the remaining-bars figure.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor;
using Assets.Scripts.Configuration;
using Assets.Scripts.Game.IRandomServiceImplementations;
using Assets.Scripts.Game.UI.HudElements.LevelTargetBars;
using Assets.Scripts.GameData;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Classes.Colorable;
using UnityEngine;

namespace Assets.Scripts.Game.LevelTarget.LevelTargets
{
	public class FillBarLevelTarget : BaseLevelTarget
	{
		private FillBarLevelTargetBar _levelTargetBar;

		private List<ColorEnum> _possibleColors;

		private GameObject _collectedParticlesInstance;
		
		public int TargetFilledBarAmount { get; private set; }
		public int CurrentSameColorGemsAmount { get; private set; }
		public int GemForFillBarAmount { get; private set; }
		public ColorEnum CurrentBarColor { get; private set; }

		public override Dictionary<string, object> ObjectivesRemaining
		{
			get
			{
				var result = new Dictionary<string, object>();

				// TargetFilledBarAmount already holds the bars still to fill; the clamp keeps an
				// overshoot from reporting a negative.
				var remainedFilledBarAmount = Math.Max(TargetFilledBarAmount, 0);

				result.Add("remained_fillbar", remainedFilledBarAmount);

				return result;
			}
		}

		public override void Init(LevelData data)
		{
			TargetFilledBarAmount = data.TargetLevel;
			GemForFillBarAmount = data.Parametr1;
			CurrentSameColorGemsAmount = 0;

			InitPossibleColors(data);
			// _possibleColors must be filled first, since the random pick draws from it.
			CurrentBarColor = GetRandomColor();

			AddParticlesCamera();
			InitParticles();

			InitStartPlayerProperties();

			base.Init(data);
		}

		public override void InitHudControllerElements()
		{
			HudController.addLevelTargetBar(LevelTargetEnum.FillBar);

			_levelTargetBar = (FillBarLevelTargetBar)HudController.LevelTargetBar;
			_levelTargetBar.UpdateProgressBarView(TargetFilledBarAmount, CurrentSameColorGemsAmount, GemForFillBarAmount);

			UpdateLogo(CurrentBarColor);

			base.InitHudControllerElements();
		}

		public override void Process(object sender, BaseGameObjectEventArgs e)
		{
			if (e.Info == "Game Object collected Event")
			{
				var baseGameObject = e.GemObjectSender;
				var gemObjectType = baseGameObject.ObjectType;

				if (IsGem(gemObjectType))
				{
					var gemColor = baseGameObject.Color;

					if (gemColor == CurrentBarColor)
					{
						CurrentSameColorGemsAmount++;

						// Example: GemForFillBarAmount 5 and TargetFilledBarAmount 3; the fifth
						// matching gem resets the count to 0, picks a new color and drops the
						// target to 2. The new color can equal the old one, since it is drawn from
						// the full list.
						if (CurrentSameColorGemsAmount >= GemForFillBarAmount)
						{
							CurrentSameColorGemsAmount = 0;
							CurrentBarColor = GetRandomColor();
							UpdateLogo(CurrentBarColor);

							TargetFilledBarAmount--;

							AddObjectiveBonus();
						}

						_levelTargetBar.UpdateProgressBarView(TargetFilledBarAmount, CurrentSameColorGemsAmount, GemForFillBarAmount);
					}

					// Checked for every collected gem, whether or not its color matches.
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

			// Spawns a ColorableFillBarParticle from the gem toward
			// HudController.TargetLogoPosition, using the prefab loaded in InitParticles and the
			// bar color at damage time.
			if (e.Info == "Game Object Damage processing started")
			{
				var baseGameObject = e.GemObjectSender;
				var gemObjectType = baseGameObject.ObjectType;

				if (IsGem(gemObjectType))
				{
					var gemColor = baseGameObject.Color;

					if (gemColor == CurrentBarColor)
					{
						new ColorableFillBarParticle(baseGameObject, _collectedParticlesInstance, HudController.TargetLogoPosition);
					}
				}
			}

			base.Process(sender, e);
		}

		public override bool IsTargetReached()
		{
			if (TargetFilledBarAmount <= 0)
			{
				return true;
			}

			return false;
		}

		private void UpdateLogo(ColorEnum color)
		{
			HudController.UpdateLevelTargetLogo(Configuration.Strings.GetFillBarIconName(color));
		}

		private bool IsGem(ObjectTypeEnum type)
		{
			// Only the five colored gem types count; any other object type is ignored, even if it
			// has a color.
			if (
				type == ObjectTypeEnum.GemBlue ||
				type == ObjectTypeEnum.GemGreen ||
				type == ObjectTypeEnum.GemPurple ||
				type == ObjectTypeEnum.GemRed ||
				type == ObjectTypeEnum.GemYellow)
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Only colors with a spawn chance above zero can become the bar color.
		/// </summary>
		private void InitPossibleColors(LevelData data)
		{
			_possibleColors = new List<ColorEnum>();
			if (data.SpawnSettings.ColorChances[ColorEnum.Yellow] > 0)
			{
				_possibleColors.Add(ColorEnum.Yellow);
			}
			if (data.SpawnSettings.ColorChances[ColorEnum.Blue] > 0)
			{
				_possibleColors.Add(ColorEnum.Blue);
			}
			if (data.SpawnSettings.ColorChances[ColorEnum.Green] > 0)
			{
				_possibleColors.Add(ColorEnum.Green);
			}
			if (data.SpawnSettings.ColorChances[ColorEnum.Purple] > 0)
			{
				_possibleColors.Add(ColorEnum.Purple);
			}
			if (data.SpawnSettings.ColorChances[ColorEnum.Red] > 0)
			{
				_possibleColors.Add(ColorEnum.Red);
			}
		}

		private ColorEnum GetRandomColor()
		{
			var randomProvider = CellSuperVisor.CellSuperVisor.Instance.DataProvider.RandomProvider;

			return randomProvider.GetRandomInArray(_possibleColors);
		}

		private void AddParticlesCamera()
		{
			// Instantiates a separate particles camera from resources each time Init runs.
			var particlesCameraId = new ResourceIdentifier(ObjectTypeEnum.ParticlesCamera);
			var particlesCameraPrefab = UnityEngine.Resources.Load(Strings.GetUriResource(particlesCameraId)) as GameObject;
			
			UnityEngine.Object.Instantiate(particlesCameraPrefab);

		}

		private void InitParticles()
		{
			var id = new ResourceIdentifier(ObjectTypeEnum.FillBarGemCollectedParticles);
			// Only the prefab is kept here; each particle spawned at damage time uses it.
			_collectedParticlesInstance = UnityEngine.Resources.Load(Strings.GetUriResource(id)) as GameObject;
		}

		public override void InitStartObjectives()
		{
			StartObjectives = new Dictionary<string, object>();

			StartObjectives.Add("start_fillbar", TargetFilledBarAmount);
		}
	}
}
