/*
 * Frame animation states with explicit values from zero to two.
 */
namespace Assets.Scripts.Strategy.Animation
{
    internal enum FrameAnimationState
    {
        Playing = 0,
        Paused = 1,
        Stopped = 2
    }
}
