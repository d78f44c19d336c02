/*
 * Builds the positional insert statement for one LogEntries row. Text values are single-quoted
 * with embedded quotes doubled. Details is left as the @param1 placeholder for the caller's bound
 * parameter. Building a select statement is not supported.
 */
using System;
using System.Text;
using Prism.Runtime.Base.Exceptions;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Logger.EntryProviders
{
    /// <summary>
    /// Log entry provider
    /// </summary>
    public class FBLogEntryProvider : IEntryADOProvider<LogEntries>
    {

        #region IEntryProvider<LogEntries> Members

        /// <summary>
        /// Builds an insert with positional values; column order is LOGID, UserID, StartTime, a
        /// null column, Type, Source, RenneTiaID, Details.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetInsertSQL(LogEntries logEntry)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("INSERT INTO \"LogEntries\" values (");
            // The two formats differ only in the third value, which is either the quoted start
            // time or a literal null.
            if(logEntry.StartTime != null)
            {
                DateTime time = logEntry.StartTime.Value;
                // The "u" format gives yyyy-MM-dd HH:mm:ssZ and trimming the Z leaves yyyy-MM-dd
                // HH:mm:ss, independent of culture; the time is not converted to UTC. A null
                // UserID becomes '', and a'b becomes 'a''b'. RenneTiaID already sits between
                // quotes in the format string, so a null value gives ''.
                sb.Append(string.Format("{0}, {1}, '{2}', null, {3}, {4}, '{5}', {6}",
                                                    logEntry.LOGID.ToString(),
                                                    logEntry.UserID == null ? "''" : "'" + logEntry.UserID.ToString().Replace("'", "''") + "'",
                                                    time.ToString("u").TrimEnd('Z'),
                                                    logEntry.Type.ToString(),
                                                    logEntry.Source.ToString(),
                                                    logEntry.RenneTiaID == null ? "" : logEntry.RenneTiaID.ToString().Replace("'", "''"),
                                                    "@param1"));
            }
            else
            {
                sb.Append(string.Format("{0}, {1}, null, null, {2}, {3}, '{4}', {5}",
                                                    logEntry.LOGID.ToString(),
                                                    logEntry.UserID == null ? "''" : "'" + logEntry.UserID.ToString().Replace("'", "''") + "'",
                                                    logEntry.Type.ToString(),
                                                    logEntry.Source.ToString(),
                                                    logEntry.RenneTiaID == null ? "" : logEntry.RenneTiaID.ToString().Replace("'", "''"),
                                                    "@param1"));
            }
            
                                                
            sb.Append(")");
            
            return sb.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string GetSelectSQL(int logID)
        {
            // Throws NotSupportedException for every ID.
            throw new NotSupportedException();
        }

        #endregion
    }
}
