/*
 * Carry data for the stages of a GenericCommand run. One class holds the arguments seen before
 * execution, where ForceCancel can be set. Another holds the argument and result after execution.
 * The third is an async result that holds completion state and the executed arguments once code in
 * this assembly sets them.
 */
#region using

using System;
using System.Reactive.Linq;

#endregion

namespace Prism.Runtime.Base.ObjectModel
{
   public class GenericCommandAsyncResult
   {
      #region Ctor

      /// <summary>
      /// Internal, so only this assembly creates these results; IsCompleted and CommandResult stay
      /// false and null until internal code sets them.
      /// </summary>
      internal GenericCommandAsyncResult(GenericCommand command)
      {
         this.Command = command;
      }

      #endregion Ctor

      #region Properties

      public GenericCommand Command { get; private set; }

      public bool IsCompleted { get; internal set; }

      public GenericCommandExecutedArgs CommandResult { get; internal set; }

      #endregion Properties
   }

   public class GenericCommandBeforeExecutionArgs
   {
      #region Ctor

      public GenericCommandBeforeExecutionArgs(GenericCommand command, object arg)
      {
         this.CommandArgument = arg;
         this.Command = command;
      }

      #endregion Ctor

      #region Properties

      public ICommandHierarchyMember CommandHost
      {
         // Returns null rather than throwing when the args were built with a null command.
         get { return this.Command == null ? null : Command.Host; }
      }

      public GenericCommand Command { get; private set; }
      public object CommandArgument { get; private set; }
      public bool ForceCancel { get; set; }

      #endregion Properties
   }

   public class GenericCommandExecutedArgs
   {
      #region Ctor

      public GenericCommandExecutedArgs(GenericCommand command, object arg, object result)
      {
         this.Command = command;
         this.CommandArgument = arg;
         this.CommandResult = result;
      }

      #endregion Ctor

      #region Properties

      public ICommandHierarchyMember CommandHost
      {
         get { return this.Command == null ? null : Command.Host; }
      }

      public GenericCommand Command { get; private set; }
      public object CommandArgument { get; private set; }
      public object CommandResult { get; private set; }

      /// <summary>
      /// Non-null only when CommandResult holds an Exception; a string result, for example, gives
      /// null here and false from IsExceptionResult.
      /// </summary>
      public Exception CommandException
      {
         get { return this.CommandResult as Exception; }
      }

      public bool IsExceptionResult
      {
         get { return this.CommandResult is Exception; }
      }

      #endregion Properties
   }
}
