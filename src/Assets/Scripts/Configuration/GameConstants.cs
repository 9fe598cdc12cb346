/*
 * Holds shared tuning values for gem motion, scaling and particle effects, the palette of five gem
 * colours, a helper that yields an off-grid point, and the rule that sorts a track of objects into
 * a game-play mode. The const members are fixed at compile time, while the non-readonly static
 * floats can be reassigned at run time, and every reader then sees the new value.
 */
using System.Collections.Generic;
using Assets.Scripts.CellSuperVisor.Helpers;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Configuration
{
    public static class GameConstants
    {
        public const float SpeedGemYWin = 0.5f;
        public const float SpeedGemY = 0.4f;
        public const float SpeedDigging = 0.05f;
        public const float SpeedCollapse = 0.05f;

        public const float AccuracyPositioningGemZ = 0.1f;
        public const float AccuracyPositioningPlayerZ = 0.1f;
        public const double AccuracyQuadrantDetection = 0.02f; 

        internal const float TimeDeltaRemoveFromTrack = 0.06f;
        internal const float Gravity = 9.81f;
        internal const float AccuracyStopEffectCriteria = 0.0001f;
        internal const float Amplitude = 5f;
        internal const float DampingRatioJumping = 5f;
        internal const float RatioAtIterator = 1.8f;

        /// <summary>
        /// Unlike the consts above, these statics are fields read at the moment of use, so
        /// assigning one changes behaviour everywhere; ScaleEffectRange alone is readonly.
        /// </summary>
        public static double AccuracyScalingGem = 0.1f;
        public static readonly float ScaleEffectRange = -0.3f; 
        public static float TimeDeltaScaleDown = 0.00001f;
        public static float TimeDeltaScaleGrow = 0.00001f;
        public static float SpeedScaleDown = 90f;
        public static float SpeedScaleGrow = 90f;

        private static float _accuracyParticleDirection = 0.01f;

        public static float AccuracyParticleDirection
        {
            get { return _accuracyParticleDirection; }
        }

        /// <summary>
        /// Colors returns this array itself rather than a copy, so a caller that writes into the
        /// result changes the palette for all readers.
        /// </summary>
        private static ColorEnum[] _colors = new ColorEnum[]
		{
			ColorEnum.Blue,
			ColorEnum.Green,
			ColorEnum.Purple,
			ColorEnum.Red,
			ColorEnum.Yellow,
		};

        public static ColorEnum[] Colors
        {
            get { return _colors; }
        }

        /// <summary>
        /// Scales each dimension by 100, e.g. a 9 by 9 grid gives (900, 900), so the point exceeds
        /// both dimensions whenever they are positive.
        /// </summary>
        public static Point PointOutOfGrid(GridDimension dimension)
        {
            return new Point(100 * dimension.DimX, 100 * dimension.DimY);
        }

        /// <summary>
        /// Counts bombs, arrows and prisms in the track. Only a track of exactly two objects can
        /// produce a combo, e.g. [Bomb, Arrow] gives PowerUpsComboArrowBomb. A two-object track
        /// holding one power-up and one other object, or a longer track holding any power-up, falls
        /// through to PowerUps, and a track with no power-ups gives Undefined.
        /// </summary>
        internal static GamePlayActMode GetGamePlayMode(List<BaseGameObject> listOfObjectsInTrack, IObjectStorage<BaseGameObject> objectStorage, IGamePlayHelper<BaseGameObject> helper)
        {
	        var amountOfBombs = Helper.FindAll(listOfObjectsInTrack, o => o.ObjectType == ObjectTypeEnum.PowerUpBomb);
            var amountOfArrows = Helper.FindAll(listOfObjectsInTrack, o => o.ObjectType == ObjectTypeEnum.PowerUpArrow);
            var amountOfPrism = Helper.FindAll(listOfObjectsInTrack, o => o.ObjectType == ObjectTypeEnum.PowerUpPrism);

	        var amountOfBombsGetSize = amountOfBombs.Count;
	        var amountOfArrowsGetSize = amountOfArrows.Count;
	        var amountOfPrismGetSize = amountOfPrism.Count;

	        // The counts here add up to at most two, so each branch matches a distinct pair and
	        // the order of the checks does not change the result.
	        if (listOfObjectsInTrack.Count == 2)
	        {
	            if (amountOfBombsGetSize == 2)
	            {
	                return GamePlayActMode.PowerUpsComboDoubleBombs;
	            }
				
				if (amountOfBombsGetSize == 1 && amountOfArrowsGetSize == 1)
				{
					return GamePlayActMode.PowerUpsComboArrowBomb;
				}
				
				if (amountOfArrowsGetSize == 2)
				{
					return GamePlayActMode.PowerUpsComboDoubleArrows;
				}
				
				if (amountOfArrowsGetSize == 1 && amountOfPrismGetSize == 1)
				{
					return GamePlayActMode.PowerUpsComboArrowPrism;
				}

                if (amountOfBombsGetSize == 1 && amountOfPrismGetSize == 1)
                {
                    return GamePlayActMode.PowerUpsComboBombPrism;
                }
				
				if (amountOfPrismGetSize == 2)
				{
					return GamePlayActMode.PowerUpsComboDoublePrisms;
				}
	        }

            // Reached by every track that is not a two-power-up pair, including an empty track,
            // which gives Undefined.
            if (amountOfBombsGetSize >= 1 || amountOfArrowsGetSize >= 1 || amountOfPrismGetSize >=1)
            {
                return GamePlayActMode.PowerUps;
            }
            return GamePlayActMode.Undefined;
        }
    }
}
