/*
 * Serializable record of one tutorial step: its status, index, name and time, plus the level
 * number, level version and tutorial version it belongs to.
 */
using System;	

namespace Assets.Scripts.Tutorials.LevelTutorials
{
	[System.Serializable]
	public class TutorialStepData
	{
		public TutorialStepData()
		{
		}
		public TutorialStatus Status { get;set; }
		public int Step { get;set; }
		public String StepName { get;set; }
		public int StepTime { get;set; }
		public int LevelNumber { get;set; }		
		public int LevelVersion { get;set; }
		public int TutorialVersion { get;set; }
	}
}
