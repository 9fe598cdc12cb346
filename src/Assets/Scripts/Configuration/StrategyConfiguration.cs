/*
 * Bundles the behaviour objects that make up one game object's strategy, along with its object
 * type, in a holder that can be copied.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Interfaces;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;

namespace Assets.Scripts.Configuration
{
    internal class StrategyConfiguration<T> : IStrategyConfiguration<T> where T : BaseGameObject
    {
        public StrategyConfiguration(
            ITunable tunable,
            ITextable textable,
            IScorable scorable,
            IColorable<T> colorable,
            IObjectGroupable groupable,
            IMovable movable)
        {
            Tunable = tunable;
            Textable = textable;
            Scorable = scorable;
            Colorable = colorable;
            Groupable = groupable;
            Movable = movable;
            // ObjectType starts as Undefined and PowerUpHint stays null until a caller assigns
            // them through the setters.
            ObjectType = ObjectTypeEnum.Undefined;
        }      

        public ITunable Tunable { get; set; }
        public ITextable Textable { get; set; }
        public IScorable Scorable { get; set; }
        public IColorable<T> Colorable { get; set; }
        public IObjectGroupable Groupable { get; set; }
        public IMovable Movable { get; set; }
        public IPowerUpHint PowerUpHint { get; set; }
        public ObjectTypeEnum ObjectType { get; set; }
        
        /// <summary>
        /// MemberwiseClone makes a shallow copy: the clone has its own property slots but shares
        /// the same strategy instances, so a change to a strategy object's state shows in both,
        /// while reassigning a property on one does not.
        /// </summary>
        public IStrategyConfiguration<T> Clone()
        {
            return (StrategyConfiguration<T>)MemberwiseClone();
        }

        /// <summary>
        /// PowerUpHint must be set first, because the constructor leaves it null and this call
        /// would then throw NullReferenceException. Clones share the hint, so destroying through
        /// one configuration destroys it for every copy.
        /// </summary>
        public void Destroy()
        {
            PowerUpHint.Destroy();
        }
    }
}
