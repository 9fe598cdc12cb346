/*
 * Tracks a group of commands that run at the same time. Each added command sits in two lists: its
 * explosion start removes it from one list and its end removes it from the other. When a list
 * becomes empty, the pack raises ExplosionStarted or CommandsCompleted.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Shared;

namespace Assets.Scripts.Game.Commands.Infrastructure
{
    class CommandsParallelPack
    {
        private List<IFlashCommand> _listOfCommands;

        /// <summary>
        /// Точки для проигрывания анимаций явно будут не все сразу, как сработают первые, будем удалять их отсюда
        /// </summary>
        private List<IFlashCommand> _listOfCommandsStarted;
        
        public event EventHandler CommandsCompleted;
        public event EventHandler ExplosionStarted;

        public CommandsParallelPack()
        {
            _listOfCommands = new List<IFlashCommand>();

            _listOfCommandsStarted = new List<IFlashCommand>();
        }

        /// <summary>
        /// True from the first AddCommand until every added command has ended.
        /// </summary>
        public bool IsBusy
        {
            get { return (_listOfCommands.Count != 0); }
        }

        protected virtual void OnCommandsCompleted()
        {
            if (CommandsCompleted != null)
            {
                CommandsCompleted(this, EventArgs.Empty);
            }
        }

        protected virtual void OnExplosionStarted()
        {
            if (ExplosionStarted != null)
            {
                ExplosionStarted(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Add a command before it runs: a prism command with no targets and no delay raises both
        /// events during Execute, so adding it afterwards would leave it in both lists.
        /// </summary>
        public void AddCommand(IFlashCommand flashCommand)
        {
            _listOfCommands.Add(flashCommand);
            _listOfCommandsStarted.Add(flashCommand);
            flashCommand.EndCommandEvent += FlashCommandEndCallback;
            flashCommand.StartExplosionEvent += StartExplosionEventCallback;
        }

        /// <summary>
        /// When one of the commands in pack started explosion
        /// </summary>
        void StartExplosionEventCallback(object sender, EventArgs e)
        {
            _listOfCommandsStarted.Remove((IFlashCommand)sender);
            
            if (_listOfCommandsStarted.Count == 0)
            {
                OnExplosionStarted();
            }
        }

        /// <summary>
        /// A command that ends before raising its explosion start stays in the start list, so
        /// ExplosionStarted keeps waiting on it.
        /// </summary>
        private void FlashCommandEndCallback(object sender, EventArgsGeneric<object> e)
        {
            _listOfCommands.Remove((IFlashCommand)sender);
            
            if (_listOfCommands.Count == 0)
            {
                OnCommandsCompleted();
            }
        }
    }
}
