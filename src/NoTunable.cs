using Assets.Scripts.Strategy.Interfaces;
using Assets.Scripts.Game.Boosts;
using Assets.Scripts.Game;
using Assets.Scripts.Game.Logic;

/// <summary>
/// Tuning strategy for objects that have no effect to tune.
/// </summary>
public class NoTunable : ITunable
{
	public void TuneEffect()
	{

	}

}
