/*
 * Declares a counter that holds GemsLeft and redraws its view from a value.
 */
using UnityEngine;

namespace Assets.Scripts.Strategy.Interfaces
{
    internal interface IDynamicCounter
    {
        int GemsLeft { get; set; }
        void UpdateCounterView(int value);
    }
}
