/*
 * A command that also collects other commands through AddCommand.
 */
using UnityEngine;


namespace Assets.Scripts.Game.Commands.Infrastructure
{
    internal interface IFlashCommandPack : IFlashCommand
    {
        void AddCommand(IFlashCommand flashCommand);
    }
}
