using System;
using Prism;
using Prism.Runtime.Base.Online.Tools;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Documents;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace Prism.Runtime.AES.Commands
{
    /// <summary>
    /// Used for handling command before execution events
    /// </summary>
    public delegate void CommandBeforeExecuteDelegate(ICommand source, ref bool cancel);

    /// <summary>
    /// Used for handling a command's execution finish event.
    /// </summary>
    public delegate void CommandExecuteFinishedDelegate(ICommand source, CommandEventArgs e);

    /// <summary>
    /// Base interface for all the document command types
    /// </summary>
    public interface ICommand : ICloneable, IDisposable, IRestricted
    {
        #region Execution
        /// <summary>
        /// Execute the command.
        /// </summary>
        void Execute();
        /// <summary>
        /// Execute the command and dont add to action list.
        /// </summary>
        void SilentExecute();
        /// <summary>
        /// execute the command body.
        /// </summary>
        void ExecutionBody();
        /// <summary>
        /// undo execution command.
        /// </summary>
        void Undo();
        /// <summary>
        /// redo execution command.
        /// </summary>
        void Redo();
        #endregion //Execution

        /// <summary>
        /// Will call back with relveant arguments if command executed with exception or aborted
        /// </summary>
        event CommandExecuteDelegate ExecutionCanceled;
        /// <summary>
        /// Will be called when a command finished its execution
        /// </summary>
        event CommandExecuteDelegate OnExecute;
        /// <summary>
        /// Will be called when a command finished its execution
        /// </summary>
        event CommandExecuteFinishedDelegate OnExecutionFinished;
        /// <summary>
        /// Returns the command source context.
        /// </summary>
        object Source { get; set;}
        /// <summary>
        /// Indicates if the command has finished executing.
        /// </summary>
        bool CustomExecutionFinished { get; set;}
        /// <summary>
        /// Indicates if the command execution has been aborted.
        /// </summary>
        bool ExecutionAborted { get;}
        /// <summary>
        /// Indicates if the command execution has failed.
        /// </summary>
        bool ExecutionException { get;}

        /// <summary>
        /// Local command, that is executed in synchronization with the application instance
        /// No command input for user will be requested on the course of it's execution.
        /// </summary>
        bool SyncWithApplicationInstance {get; set;}

        /// <summary>
        /// Indicates if the command is running
        /// </summary>
        bool Running { get; set; }
        /// <summary>
        /// Should command execute asynchronously
        /// </summary>
        bool Asynch { get; set; }
        /// <summary>
        /// Command unique ID
        /// </summary>
        string CID { get; set;}
        /// <summary>
        /// Command name
        /// </summary>
        string Name { get; }
        /// <summary>
        /// Determines the command is a GUI command
        /// </summary>
        bool SupportUI { get; set;}
        /// <summary>
        /// Determines if the command is currently enabled
        /// </summary>
        bool Enabled { get; set; }
        /// <summary>
        /// Determines if the command shows an hour glass icon when it is executed
        /// </summary>
        bool ShowHourGlass {get; set;}
        /// <summary>
        /// Determines if the command was executed at least once
        /// </summary>
        bool AlreadyExecuted { get; }
        /// <summary>
        /// Indicates if the command has been silently executed.
        /// </summary>
        bool ExecutedSilently { get; }

        /// <summary>
        /// Holds the commands internal parameter.
        /// </summary>
        string CommandParameter {get;set;}

        /// <summary>
        /// Command description
        /// </summary>
        string CommandDescription { get; set; }

        /// <summary>
        /// Returns the current active environment.
        /// </summary>
        Environment Environment { get; }
    }
}
