namespace Assets.Scripts.Effects
{
    /// <summary>
    /// Move effects of a dragonling, which moves as a dragon does.
    /// </summary>
    public class DragonlingMoveEffects : DragonMoveEffects
    {
    }
}
