namespace Assets.Scripts.Effects
{
    /// <summary>
    /// Move effects of a bomb, which moves, falls and is selected as a gem is.
    /// </summary>
    public class BombMoveEffects : GemMoveEffects
    {
    }
}
