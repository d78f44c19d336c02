using System;
using System.Collections.Generic;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common;

namespace Prism.Runtime.AES.Tools
{
    /// <summary>
    /// A tool to run a set of commands - one after the other in a linear way
    /// </summary>
    public class ExeChain
    {
        // the command set to run
        private readonly LinkedList<ICommand> _commands;
        // the current command being runned
        private LinkedListNode<ICommand> _current;
        // flag that indicated if the chain is executing right now
        private bool _executing;
        // flag that indicates that the chain ended with or without errors
        private bool _finished;
        // the environment parameter
        private readonly Host.Environment _env;
        // flag that indicates if we should continue running the command set after
        // an error occured and the command finished with an error
        private bool _haltOnErrors = true;

        /// <summary>
        /// the finished event. indicates whether the execution of all the commands and their sub commands
        /// ended successfully
        /// </summary>
        public event BoolHandler Finished;

        /// <summary>
        /// flag that indicates if the chain should stop execution when a command failed or that the
        /// execution should continue.
        /// </summary>
        public bool HaltOnErrors
        {
            get { return _haltOnErrors; }
            set { _haltOnErrors = value; }
        }

        /// <summary>
        /// C'tor
        /// </summary>
        /// <param name="env"></param>
        public ExeChain(Host.Environment env)
        {
            // Every command added without its own environment gets this one, so it must not be
            // null.
            PrismNullArgumentException.VerifyNotNull(env, "env");

            _env = env;
            _commands = new LinkedList<ICommand>();
        }

        /// <summary>
        /// indicates that the chain has finished its work.
        /// </summary>
        /// <param name="successfully"></param>
        private void OnFinished(bool successfully)
        {
            // Setting both flags makes Execute and AddCommand throw from now on; the chain runs
            // only once.
            _finished = true;
            _executing = true;

            if (Finished != null)
                Finished(successfully);
        }

        private void ExecuteCurrentCommand()
        {
            // A null node means the list ran out, including when no command was added, which
            // counts as success.
            if (_current == null)
            {
                OnFinished(true);
                return;
            }

            // Both events are hooked because a command ends either by finishing or by being
            // canceled; either one moves the chain on.
            _current.Value.ExecutionCanceled += ExeChain_OnExecutionEnded;
            _current.Value.OnExecutionFinished += ExeChain_OnExecutionEnded;
            _current.Value.Execute();
        }

        private void ExeChain_OnExecutionEnded(ICommand source, CommandEventArgs e)
        {
            // Unhooked first so a command that raises both events, or runs again later, does not
            // move the chain twice.
            source.ExecutionCanceled -= ExeChain_OnExecutionEnded;
            source.OnExecutionFinished -= ExeChain_OnExecutionEnded;

            // With HaltOnErrors off, a failed or aborted command is skipped and the chain still
            // reports success at the end.
            if (_haltOnErrors)
                if (source.ExecutionException || source.ExecutionAborted)
                {
                    OnFinished(false);
                    return;
                }

            // The next command starts from inside the previous one's end event, so a long chain of
            // commands that finish at once nests calls deeply.
            _current = _current.Next;
            ExecuteCurrentCommand();
        }

        /// <summary>
        /// executes the command set in a synchronized manner.
        /// this function will return BEFORE all the commands are processed. use the Finished event
        /// to get the command chain ended its job
        /// </summary>
        public void Execute()
        {
            // The lock covers only the start; the rest of the chain runs on whatever threads raise
            // the commands' end events.
            lock (this)
            {
                if (_finished)
                    throw new InvalidOperationException("Cannot execute the ExeChain when the chain was already executed");

                if (_executing)
                    throw new InvalidOperationException("Cannot execute the ExeChain when the chain is already executing");

                _executing = true;

                _current = _commands.First;
                ExecuteCurrentCommand();
            }
        }

        /// <summary>
        /// add a command to the chain.
        /// </summary>
        /// <param name="command"></param>
        public void AddCommand(ICommand command)
        {
            lock (this)
            {
                PrismNullArgumentException.VerifyNotNull(command, "command");

                if (_finished)
                    throw new InvalidOperationException("Cannot add a command to the ExeChain when the chain was already executed");

                if (_executing)
                    throw new InvalidOperationException("Cannot add a command to the ExeChain when the chain is already executing");

                // fill the environment
                if (command is ApplicationCommand)
                {
                    var ac = command as ApplicationCommand;
                    // An environment already set on the command is kept; only a missing one is
                    // filled from the chain.
                    if (ac.Env == null)
                        ac.Env = _env;
                }

                _commands.AddLast(command);
            }
        }
    }
}
