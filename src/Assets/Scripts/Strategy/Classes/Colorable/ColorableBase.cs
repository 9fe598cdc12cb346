/*
 * Stores a color for a game object without changing anything visible. SetColor only records the
 * value that GetColor returns, which is Undefined until first set.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Strategy.Classes.Colorable
{
    class ColorableBase<T> : IColorable<T>
        where T : BaseGameObject
    {
        private readonly T _baseObject;
        private ColorEnum _color = ColorEnum.Undefined;

        public ColorableBase(T baseObject)
        {
            _baseObject = baseObject;
        }

        public ColorEnum GetColor()
        {
            return _color;
        }

        public void SetColor(ColorEnum color)
        {
            _color = color;
        }
    }

}
