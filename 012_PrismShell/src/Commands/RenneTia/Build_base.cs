/*
 * Base for build commands that start a server-side build and, unless IsAsync is set, block until
 * it ends while printing its log. A subclass obtains a process id and a Cloud, then calls
 * WaitForCompletion, which creates a PublishSession on a separate STA thread and waits on
 * _waitHandle. The session passes log entries to BuildListener_LogItemAdded, which prints them
 * through Method's environment output. Its Completed event reaches BuildListener_HandleBuildEnded,
 * which drops the session and releases the wait via EndWait.
 */
using System.Linq;
using LanveRel.InformationSourceManager;
using Prism.Shell.Commands;
using Prism.Shell.Execution;
using LanveRel.Abacus.UI;
using Prism.Runtime.Base;
using System;
using System.ComponentModel;
using System.Threading;
using LanveRel.InformationSourceManager.Abacus.Model;
using RenneTia.Shared.Types;
using LanveRel.InformationSourceManager.Abacus;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Tools;
using System.Diagnostics;
using System.ServiceModel;
using RenneTia.Shared.WCF;

namespace Prism.Shell.Commands.RenneTia
{
	/// <summary>
	/// Build RenneTia commands base class
	/// </summary>
	public abstract class Build_base : ThreadAwareObject, IMethodBody, IDisposable
	{
		/// <summary>
		/// Highest EntriesID printed so far; entries with an id at or below it are ignored.
		/// </summary>
		private int _lastLogId;
		/// <summary>
		/// Non-null only while WaitForCompletion is blocked; EndWait uses this to decide whether
		/// there is anything to release.
		/// </summary>
		private EventWaitHandle _waitHandle = null;
		/// <summary>
		/// Session being listened to; it is cleared when the session reports completion.
		/// </summary>
		private PublishSession _publishSession = null;
		#region operations

		#region abstract IMethodBody

		public abstract ExecutionResult Execute(ExecutionMethod m, ExecutionArgs args);

		public Build_base() : base(ThreadContextType.Any)
		{ }
		#endregion

		#region WaitForCompletion

		protected void WaitForCompletion(int processId, Cloud cloud)
		{
			// Async builds return right away, with no session created and nothing printed.
			if (this.IsAsync) return;

			// The handle must exist before the listener thread starts. Otherwise a Completed event
			// arriving early would find it null in EndWait, and the wait below would never be
			// released.
			_waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
			ThreadTools.RunSTA("BuildListenerThread", 
				() =>
                {
                    _publishSession = new PublishSession(processId, cloud);
                    _publishSession.SetOwningThread(ThreadContextType.Primary);
                    _publishSession.Completed += BuildListener_HandleBuildEnded;
                    _publishSession.Entries.NodeAdded_Event = BuildListener_LogItemAdded;
                },
				null, null);

            // Blocks with no timeout until EndWait signals. The handle is then closed and nulled
            // so that a later EndWait call does nothing.
            _waitHandle.WaitOne();
            _waitHandle.Close();
            _waitHandle = null;
		}

		protected void EndWait()
		{
            if (_waitHandle == null) return;
			_waitHandle.Set();
		}
		#endregion
		#endregion

		#region properties

        /// <summary>
        /// Output target for the log handler. It must be set before log entries arrive, because
        /// BuildListener_LogItemAdded dereferences it.
        /// </summary>
        public ExecutionMethod Method { get; set; }

		/// <summary>
		/// Gets or sets a flag indication wheter to wait for the command to end
		/// </summary>
		public bool IsAsync { get; set; }

		/// <summary>
		/// Gets or sets the RenneTia server address
		/// </summary>
		public string ServerAddress { get; set; }

		/// <summary>
		/// Gets or sets the mode
		/// </summary>
		public ProcessType Mode { get; set; }

		/// <summary>
		/// Gets or sets the trace level
		/// </summary>
		[System.ComponentModel.DefaultValue(3)]
		public int TraceLevel { get; set; }
		#endregion
		#region IDisposable Members

		public virtual void Dispose()
		{
		}
		#endregion

        #region virtual event handlers

        protected virtual void BuildListener_LogItemAdded(PublishSessionEntryBase bitem)
        {
            PublishSessionLogEntry logItem = bitem as PublishSessionLogEntry;
            // Skips entries that are not log entries or whose id is not newer. For example, after
            // id 7 has been printed, ids 7 and 6 are dropped and 8 is printed.
            if ((logItem != null) && (logItem.EntriesID > _lastLogId))
            {
                _lastLogId = logItem.EntriesID;
            }
            else return;

            // Failed entries also report their XML through SetError before they are printed.
            if (!logItem.IsSuccess) { Method.Command.Environment.Out.SetError(logItem.Xml.ToString()); }

            if (logItem.IsSuccess) Method.Command.Environment.Out.ForegroundColor = ConsoleColor.DarkGray; else Method.Command.Environment.Out.ForegroundColor = ConsoleColor.DarkRed;
            // Indents by Rank + 1 spaces before the backslash-dash marker, so Rank 2 gives three
            // spaces and then the marker.
            Method.Command.Environment.Out.Write(new string(' ', logItem.Rank + 1) + "\\- ");
            if (logItem.IsSuccess) Method.Command.Environment.Out.ResetColor(); else Method.Command.Environment.Out.ForegroundColor = ConsoleColor.Red;
            Method.Command.Environment.Out.Write(logItem.Title.ToLower());
            // Appends the location as (column: Table.Column) when both names are present, or as
            // (table: Table) when only the table is.
            if (!string.IsNullOrEmpty(logItem.ColumnName) && !string.IsNullOrEmpty(logItem.TableName))
            {
                Method.Command.Environment.Out.ForegroundColor = ConsoleColor.DarkGray; Method.Command.Environment.Out.Write(" (");
                Method.Command.Environment.Out.ResetColor(); Method.Command.Environment.Out.Write("column: ");
                Method.Command.Environment.Out.ForegroundColor = ConsoleColor.White; Method.Command.Environment.Out.Write(logItem.TableName);
                Method.Command.Environment.Out.ForegroundColor = ConsoleColor.DarkGray; Method.Command.Environment.Out.Write(".");
                Method.Command.Environment.Out.ForegroundColor = ConsoleColor.White; Method.Command.Environment.Out.Write(logItem.ColumnName);
                Method.Command.Environment.Out.ForegroundColor = ConsoleColor.DarkGray; Method.Command.Environment.Out.Write(")");
            }
            else if (!string.IsNullOrEmpty(logItem.TableName))
            {
                Method.Command.Environment.Out.ForegroundColor = ConsoleColor.DarkGray; Method.Command.Environment.Out.Write(" (");
                Method.Command.Environment.Out.ResetColor(); Method.Command.Environment.Out.Write("table: ");
                Method.Command.Environment.Out.ForegroundColor = ConsoleColor.White; Method.Command.Environment.Out.Write(logItem.TableName);
                Method.Command.Environment.Out.ForegroundColor = ConsoleColor.DarkGray; Method.Command.Environment.Out.Write(")");
            }

            Method.Command.Environment.Out.ResetColor(); Method.Command.Environment.Out.WriteLine();
            if (!logItem.IsSuccess && !string.IsNullOrEmpty(logItem.SubTitle))
            {
                // Rank + 4 spaces lines the subtitle up under the title text, which starts after
                // Rank + 1 spaces plus the three-character marker.
                Method.Command.Environment.Out.ForegroundColor = ConsoleColor.Red; Method.Command.Environment.Out.Write(new string(' ', logItem.Rank + 4));
                Method.Command.Environment.Out.WriteLine(logItem.SubTitle);
                Method.Command.Environment.Out.ResetColor();
            }
        }

        protected virtual void BuildListener_HandleBuildEnded(object sender, EventArgs e)
        {
            // Unsubscribes and drops the session before releasing the waiting thread.
            _publishSession.Completed -= BuildListener_HandleBuildEnded;
            _publishSession = null;
            EndWait();
        }
        #endregion
    }
}
