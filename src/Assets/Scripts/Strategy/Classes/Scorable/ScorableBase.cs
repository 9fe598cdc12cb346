/*
 * Gives the score for whatever ObjectType is set by looking it up in ScoresLibrary on each read.
 */
using Assets.Scripts.Configuration;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

namespace Assets.Scripts.Strategy.Classes.Scorable
{
	class ScorableBase : IScorable
	{
		public int Score
		{
			get { return ScoresLibrary.GetScore(ObjectType); }
		}

		public ObjectTypeEnum ObjectType { get; set; }	
	}
}
