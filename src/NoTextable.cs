/*
 * Null-object text target with no display behind it: every member is a plain auto-property. Text
 * starts empty rather than null, so readers can use it directly.
 */
using System;
using Assets.Scripts.Strategy.Interfaces;
using UnityEngine;

public class NoTextable : ITextable
{
    public NoTextable()
    {
        Text = String.Empty;
    }
    public String Text
    {
        get;
        set;
    }

    public Color Color
    {
        get;
        set;
    }


    public Bounds TextBounds
    {
        get; set;
    }

    public int Size
    {
        get;set;
    }

    public int Height
    {
        get;
        set;
    }

    public int Weidth
    {
        get;
        set;
    }
}
