/*
 * Mutable record of one grid cell's object type, its colour and an untyped extra payload. The
 * parameterless and type-only constructors leave the colour Undefined and Info null, and only the
 * three-argument constructor sets all three.
 */
using System;
using Assets.Scripts.Shared;

public class GridElement
{
    public GridElement()
    {
        Type = ObjectTypeEnum.Undefined;
        Color = ColorEnum.Undefined;
    }

    public GridElement( ObjectTypeEnum type )
    {
        Type = type;
        Color = ColorEnum.Undefined;
        Info = null;
    }

    public GridElement( ObjectTypeEnum type, ColorEnum color, object additionalInfo )
    {
        Type = type;
        Color = color;
        Info = additionalInfo;
    }

    public ObjectTypeEnum Type
    {
        get;
        set;
    }

    public ColorEnum Color
    {
        get;
        set;
    }

    public object Info
    {
        get;
        set;
    }
}
