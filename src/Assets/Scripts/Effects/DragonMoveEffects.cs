namespace Assets.Scripts.Effects
{
    /// <summary>
    /// Move effects of a dragon: its own clips show its moves, so it neither hops before a move
    /// nor squashes when it lands.
    /// </summary>
    public class DragonMoveEffects : GemMoveEffects
    {
        public override void StartFallEffectIndependently()
        {
        }

        public override void StartJumpEffectIndependently()
        {
        }
    }
}
