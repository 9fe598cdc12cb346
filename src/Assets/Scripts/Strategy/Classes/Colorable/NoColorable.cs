/*
 * For objects that take no color: GetColor always returns Undefined and SetColor ignores its
 * argument.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Strategy.Classes.Colorable
{
    public class NoColorable<T> : IColorable<T>
        where T : BaseGameObject
    {
        public NoColorable() { }

        public ColorEnum GetColor()
        {
            return ColorEnum.Undefined;
        }

        public void SetColor(ColorEnum color)
        {
            return;
        }
    }
}
