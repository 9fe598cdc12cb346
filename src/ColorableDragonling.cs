/*
 * Keeps a dragonling's color in memory only. SetColor records the value and GetColor returns it,
 * Undefined until first set, and nothing visible changes.
 */
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

public class ColorableDragonling<T> : IColorable<T>
    where T : BaseGameObject
{
    private readonly T _baseObject;

    public ColorableDragonling(T baseObject)
    {
        _baseObject = baseObject;
    }
    private ColorEnum _color = ColorEnum.Undefined;

    public ColorEnum GetColor()
    {
        return this._color;
    }

    public void SetColor(ColorEnum color)
    {
        this._color = color;
    }
}
