using System;
using UnityEngine;

namespace Assets.Scripts.Strategy.Interfaces
{
    /// <summary>
    /// The text a piece shows, its colour and the bounds it takes, and the size settings of the
    /// label it is shown on (Weidth is the width).
    /// </summary>
    public interface ITextable
    {
        String Text { get; set; }

        Color Color { get; set; }

        Bounds TextBounds { get; }

        int Size { get; set; }

        int Height { get; set; }

        int Weidth { get; set; }
    }
}
