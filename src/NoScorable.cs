/*
 * Null-object scorer: score and type are plain settable values, zero and default unless assigned.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

public class NoScorable : IScorable
{
	 public int Score { get; set; }

	 public ObjectTypeEnum ObjectType { get; set; }
}
