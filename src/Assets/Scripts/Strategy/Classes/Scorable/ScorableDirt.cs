/*
 * Scores a dirt object by its level, which indexes ScoresLibrary.DirtScores; a level past the
 * table's end gets the last entry, e.g. level 6 with four entries scores DirtScores[3]. ObjectType
 * always reads ObstacleDigging and ignores writes.
 */
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

namespace Assets.Scripts.Strategy.Classes.Scorable
{
	public class ScorableDirt : IScorable
	{
		private ObjectTypeEnum _objectType;
		private Dirt _baseGameObject;
		
		public ScorableDirt(BaseGameObject baseObject)
		{
			_baseGameObject = baseObject as Dirt;
		}

		

		public int Score
		{
			get
			{
				if (_baseGameObject.Level < ScoresLibrary.DirtScores.Length)
					return ScoresLibrary.DirtScores[_baseGameObject.Level];
				else
					return ScoresLibrary.DirtScores[ScoresLibrary.DirtScores.Length - 1];
			}
		}

		public ObjectTypeEnum ObjectType
		{
		    get { return ObjectTypeEnum.ObstacleDigging;}
			set { }
		}
	}
}
