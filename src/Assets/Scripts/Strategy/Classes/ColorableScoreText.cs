/*
 * Colors a score text. SetColor records the color and writes its system color equivalent to the
 * object's configured text component, so the stored value and the displayed color change together.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Strategy.Classes
{
    public class ColorableScoreText<T> : IColorable<T>
        where T : BaseGameObject
    {
        private readonly T _baseObject;
        private ColorEnum _color = ColorEnum.Undefined;

        public ColorableScoreText(T baseObject)
        {
            _baseObject = baseObject;
        }

        public ColorEnum GetColor()
        {
            return this._color;
        }

        public void SetColor(ColorEnum color)
        {
            this._color = color;
            _baseObject.Configuration.Textable.Color = color.ConvertToSystemColor();
        }
    }
}
