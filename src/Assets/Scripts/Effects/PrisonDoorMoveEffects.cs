namespace Assets.Scripts.Effects
{
    /// <summary>
    /// Move effects of a prison door, which falls and lands as a gem does.
    /// </summary>
    public class PrisonDoorMoveEffects : GemMoveEffects
    {
    }
}
