/*
 * Builds the insert text that LogEntryAdoWriter uses, since that writer creates this provider
 * itself, and a select statement for one LOGID.
 */
using System;
using System.Text;
using Prism.Runtime.Base.Exceptions;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Logger.EntryProviders
{
    /// <summary>
    /// Entry provider for VistaDB
    /// </summary>
    public class VistaDBLogEntryProvider : IEntryADOProvider<LogEntries>
    {
        #region IEntryProvider Members
        /// <summary>
        /// Only LOGID, StartTime, RenneTiaID and Details get values; the other columns are
        /// written as null.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetInsertSQL(LogEntries logEntry)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO \"LogEntries\" values (");
            // StartTime must have a value, because .Value throws InvalidOperationException when it
            // is null.
            var time = logEntry.StartTime.Value;
            // StartTime uses the default ToString, so its text follows the current thread culture;
            // a null RenneTiaID formats as nothing and ends up as ''.
            sb.Append(string.Format("{0}, null, null, '{1}', null, null, '{2}', {3}",
                                                    logEntry.LOGID.ToString(),
                                                    logEntry.StartTime.ToString(),
                                                    logEntry.RenneTiaID == null ? null : logEntry.RenneTiaID.Replace("'", "''"),
                                                    "@param1"));
            
                                                
            sb.Append(")");
            
            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSelectSQL(int logID)
        {
            StringBuilder sb = new StringBuilder();
            // Example: logID 7 gives select * from LogEntries where LogID = 7, followed by a
            // newline from AppendLine.
            sb.AppendLine(string.Format("select * from LogEntries where LogID = {0}", logID.ToString()));
            return sb.ToString();
        }

        
        #endregion
    }
}
