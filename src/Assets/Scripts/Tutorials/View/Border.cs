/*
 * Border side flags; Full, 15, equals Left|Top|Rigth|Bottom.
 */
using System;

namespace Assets.Scripts.Tutorials.View
{
    [Flags]
    internal enum Border
    {
        None = 0,
        Left = 1,
        Top = 2,
        Rigth = 4,
        Bottom = 8,
        Full = 15
    }
}
