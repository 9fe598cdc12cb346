/*
 * Derives a gem's color from its object type name by dropping the first three characters and
 * parsing the rest as a ColorEnum name, so a type named GemRed gives Red. Enum.Parse throws if the
 * remainder names no ColorEnum value. SetColor does not affect the result.
 */
using System;
using Assets.Scripts.GameObjects.BaseGameObjects;
using Assets.Scripts.Shared;

public class ColorableGem<T> : IColorable<T>
    where T : BaseGameObject
{
    private readonly T _baseObject;

    public ColorableGem(T baseObject)
    { 
        _baseObject = baseObject;
    }

    public ColorEnum GetColor()
    {
        return (ColorEnum)Enum.Parse(typeof(ColorEnum), _baseObject.ObjectType.ToString().Substring(3));
    }

    public void SetColor(ColorEnum color)
    {

    }
}
