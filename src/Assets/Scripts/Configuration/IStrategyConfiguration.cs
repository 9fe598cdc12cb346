/*
 * Groups the strategy parts of a game object under one object type: text, scoring, color,
 * grouping, movement and power-up hint. Clone returns another IStrategyConfiguration, and Destroy
 * ends its use.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;
using Assets.Scripts.Strategy.Interfaces;


namespace Assets.Scripts.Configuration
{
    internal interface IStrategyConfiguration<T> where T : BaseGameObject
    {
        ObjectTypeEnum ObjectType { get; set; }
        ITextable Textable { get; set; }
        IScorable Scorable { get; set; }
        IColorable<T> Colorable { get; set; }
        IObjectGroupable Groupable { get; set; }
        IMovable Movable { get; set; }
        Strategy.Interfaces.IPowerUpHint PowerUpHint { get; set; }


        IStrategyConfiguration<T> Clone();

        void Destroy();
    }
}
