/*
 * Command contract with a settable start point and an Execute call. It also declares events for
 * the start of an explosion and for the end of the command.
 */
using System;
using UnityEngine;

using Assets.Scripts.Shared;


namespace Assets.Scripts.Game.Commands.Infrastructure
{
    internal interface IFlashCommand
    {
        event EventHandler<EventArgsGeneric<object>> EndCommandEvent;
        event EventHandler StartExplosionEvent;
        Point StartPoint { get; set; }
        void Execute();
    }
}
