/*
 * Scores a dragon by its DragonType: the enum's integer value indexes ScoresLibrary.DragonScores,
 * and values beyond the table use its last entry. ObjectType is a plain settable property.
 */
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

namespace Assets.Scripts.Strategy.Classes.Scorable
{
	public class ScorableDragon : IScorable
	{
		private readonly Dragon _dragonObject;		

		public ScorableDragon(BaseGameObject dragonObject)
		{
			_dragonObject = (Dragon) dragonObject;
		}

		public int Score
		{
			get
			{
				if ((int)_dragonObject.DragonType < ScoresLibrary.DragonScores.Length)
					return ScoresLibrary.DragonScores[(int)_dragonObject.DragonType];
				else
					return ScoresLibrary.DragonScores[ScoresLibrary.DragonScores.Length - 1];
			}
		}

		public ObjectTypeEnum ObjectType { get; set; }
	}
}
