using Assets.Scripts.GameObjects.Effects;

namespace Assets.Scripts.GameObjects.BaseGameObjects
{
    /// <summary>
    /// The piece's effects that start at the HUD of a running level.
    /// </summary>
    public partial class BaseGameObject
    {
        /// <summary>
        /// Sparks fly from the HUD's moves counter to the piece, as a spare move turns it into a
        /// power-up at the end of a won level.
        /// </summary>
        public void PlayJewelCrazeFallEffect()
        {
            EffectsManager.PlayJewelCrazeFallEffect(gameObject);
        }
    }
}
