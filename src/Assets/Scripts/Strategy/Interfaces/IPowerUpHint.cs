/*
 * Declares a power-up hint with its ObjectTypeEnum type and a Destroy call.
 */
using Assets.Scripts.Shared;
using UnityEngine;

namespace Assets.Scripts.Strategy.Interfaces
{
    internal interface IPowerUpHint
    {
        ObjectTypeEnum HintType { get; set; }
        void Destroy();
    }
}
