using Assets.Scripts.GameObjects.BaseGameObjects;

namespace Assets.Scripts.Effects
{
    /// <summary>
    /// Move effects of a coloured gem: its own select and deselect clips show the selection, and a
    /// gem that can join the track shakes.
    /// </summary>
    public class ColorableGemMoveEffects : GemMoveEffects
    {
        private Gem CurrentGem
        {
            get { return (Gem)CurrentObject; }
        }

        public override void StartSelectedState()
        {
            CurrentGem.PlaySelectedEffect();
        }

        public override void StopSelectedState()
        {
            CurrentGem.PlayUnselectedEffect();
        }

        public override void StartPossibleObjectState(bool isPossibleObject)
        {
            base.StartPossibleObjectState(isPossibleObject);
            if (isPossibleObject)
            {
                CurrentGem.PlayShakeEffect();
            }
        }
    }
}
