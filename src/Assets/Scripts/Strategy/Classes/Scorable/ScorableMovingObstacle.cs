/*
 * Scores a moving obstacle by its level from ScoresLibrary.MovingObstacleScores, clamping high
 * levels to the table's last entry. It reports its type as MovingObstacle no matter what is
 * assigned.
 */
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

namespace Assets.Scripts.Strategy.Classes.Scorable
{
	class ScorableMovingObstacle : IScorable
	{
		private ObjectTypeEnum _objectType;
		private MovingObstacle _baseGameObject;
		
		public ScorableMovingObstacle(BaseGameObject baseObject)
		{
			_baseGameObject = baseObject as MovingObstacle;
		}		

		public int Score
		{
			get
			{
				// A level equal to the table length or more, e.g. 3 with three entries, reads
				// index 2.
				if (_baseGameObject.Level < ScoresLibrary.MovingObstacleScores.Length)
					return ScoresLibrary.MovingObstacleScores[_baseGameObject.Level];
				else
					return ScoresLibrary.MovingObstacleScores[ScoresLibrary.MovingObstacleScores.Length - 1];
			}
		}

        public ObjectTypeEnum ObjectType
        {
            get { return ObjectTypeEnum.MovingObstacle; }
            set { }
        }
	}

}
