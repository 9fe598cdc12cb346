namespace Assets.Scripts.Effects
{
    /// <summary>
    /// Move effects of a prism. A prism joins a track of any colour, so it is never dimmed.
    /// </summary>
    public class PrismMoveEffects : GemMoveEffects
    {
        public override void StartPossibleObjectState(bool isPossibleObject)
        {
            base.StartPossibleObjectState(true);
        }
    }
}
