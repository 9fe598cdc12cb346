/*
 * Null-object tuner: TuneEffect does nothing, so calling it has no effect.
 */
using Assets.Scripts.Strategy.Interfaces;
using Assets.Scripts.Game;

public class NoTunable : ITunable
{
	public void TuneEffect()
	{

	}

}
