/*
 * Scores a fire object by its level, indexing ScoresLibrary.FireScores and falling back to the
 * last entry when the level is too high, e.g. level 9 with five entries scores FireScores[4].
 * Writes to ObjectType are ignored.
 */
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

namespace Assets.Scripts.Strategy.Classes.Scorable
{
	class ScorableFire : IScorable
	{
		private ObjectTypeEnum _objectType;
		private Fire _baseGameObject;
		
		public ScorableFire(BaseGameObject baseObject)
		{
			_baseGameObject = baseObject as Fire;
		}

		public int Score
		{
			get
			{
				if (_baseGameObject.Level < ScoresLibrary.FireScores.Length)
					return ScoresLibrary.FireScores[_baseGameObject.Level];
				else
					return ScoresLibrary.FireScores[ScoresLibrary.FireScores.Length - 1];
			}
		}

	    public ObjectTypeEnum ObjectType
	    {
	        get { return _objectType; }
	        set { }
	    }
	}
}
