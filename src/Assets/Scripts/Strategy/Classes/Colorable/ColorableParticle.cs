/*
 * Keeps a particle object's color in memory only. SetColor changes nothing but the value GetColor
 * returns, which starts as Undefined.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Strategy.Classes.Colorable
{
    class ColorableParticle<T> : IColorable<T>
        where T : BaseGameObject
    {
        private readonly T _baseObject;
        private ColorEnum _color = ColorEnum.Undefined;

        public ColorableParticle(T baseObject)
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
