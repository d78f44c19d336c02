/*
 * Reads log rows back from the "LogEntries" table through the DBBase given to the constructor.
 * Each public query opens its own connection from _DBBase.GetAdoConnection() and runs one SQL
 * text. It maps rows to LogEntries by column position through GetEntryFromReader, which
 * GetEntriesFromReader calls repeatedly for multi-row results. When the error message contains
 * "Table unknown", the queries return null, an empty array or 0 instead of throwing, and any other
 * error is rethrown. No connection is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Prism.Runtime.Base.Logger.EntryProviders;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;
using System.Data.Common;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Logger.DBEntryHandler
{
    #region Abstracts
    /// <summary>
    /// Adds queries for the newest entry, for every entry after a given ID and for the highest ID,
    /// and requires subclasses to supply Dispose.
    /// </summary>
    public abstract class LogEntryReader : DBEntryReader<LogEntries>, IDisposable
    {
        #region Abstract
        #region Public
        public abstract LogEntries GetLastEntry();
        public abstract LogEntries[] GetEntriesGreatherThan(long logID);
        public abstract int GetLastLogEntryID();
        #endregion
        #endregion

        #region Methods: Public
        public abstract void Dispose();
        #endregion
    }
    #endregion
    #region Reader
    public class LogEntryAdoReader : LogEntryReader, IDisposable
    {
        #region Members: private
        /// <summary>
        /// Selects the row whose LOGID equals the table's largest LOGID; on an empty table max
        /// yields null, nothing matches and GetLastEntry returns null.
        /// </summary>
        private const string LASTENTRYSQL = "SELECT * FROM \"LogEntries\" a where \"LOGID\" = (select max(\"LOGID\") from \"LogEntries\")";
        private const string MAXLOGIDSQL = "SELECT max(\"LOGID\") FROM \"LogEntries\"";
        #endregion

        #region ctors 
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogEntryAdoReader()
        {

        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public LogEntryAdoReader(string connectionString, DBBase dbBase)
        {
            // Only the DBBase is kept, and each query asks it for a fresh connection.
            _DBBase=dbBase;
        }
        #endregion

        #region Methods: private
        /// <summary>
        /// Maps the next row by position: 0 LOGID (Int64), 1 UserID, 2 EndTime, 3 StartTime, 4
        /// Type, 5 Source, 6 RenneTiaID, 7 Details. Only columns 2 and 3 are checked for DBNull;
        /// they become empty DateTime? values. Returns null once Read finds no more rows, which is
        /// how callers detect the end.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LogEntries GetEntryFromReader(IDataReader reader)
        {
            LogEntries entry = null;
            if(reader.Read())
            {
                entry = new LogEntries();
                entry.LOGID=reader.GetInt64(0);
                entry.UserID=reader.GetString(1);
                entry.EndTime=reader.IsDBNull(2) ? new DateTime?() : reader.GetDateTime(2);
                entry.StartTime=reader.IsDBNull(3) ? new DateTime?() : reader.GetDateTime(3);
                entry.Type=reader.GetInt32(4);
                entry.Source=reader.GetInt32(5);
                entry.RenneTiaID=reader.GetString(6);
                entry.Details=reader.GetString(7);
                
            }
            return entry;
        }

        /// <summary>
        /// Collects rows until GetEntryFromReader returns null; with no rows the loop runs once and
        /// an empty array is returned.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private LogEntries[] GetEntriesFromReader(IDataReader reader)
        {
            List<LogEntries> entries = new List<LogEntries>();
            LogEntries entry = null;
            do
            {
                entry = GetEntryFromReader(reader);
                if(entry != null)
                {
                    entries.Add(entry);
                }
            } while(entry != null);
            return entries.ToArray();
        }
        #endregion

        #region Methods: Public
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override LogEntries GetLastEntry()
        {
            LogEntries entry = null;
            using(IDbConnection conn = _DBBase.GetAdoConnection())
            {
                conn.Open();
                using(IDbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = LASTENTRYSQL;
                    try
                    {
                        using(IDataReader reader = cmd.ExecuteReader())
                        {
                            entry = GetEntryFromReader(reader);
                        }
                    }
                    catch(Exception e)
                    {
                        // The missing-table case is recognised only by this message text, so
                        // reading before any entry exists returns null instead of failing.
                        if(e.Message.Contains("Table unknown"))
                        {
                            return null;
                        }else
                        {
                            throw e;
                        }
                    }
                }
                conn.Close();
            }
            return entry;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override LogEntries[] GetEntriesGreatherThan(long logID)
        {
            LogEntries[] entries = null;
            using(IDbConnection conn = _DBBase.GetAdoConnection())
            {
                conn.Open();
                using(IDbCommand cmd = conn.CreateCommand())
                {
                    // Example: logID 41 produces where "LOGID" > 41; the number is formatted into
                    // the SQL text rather than bound as a parameter.
                    cmd.CommandText = string.Format("SELECT * FROM \"LogEntries\" where \"LOGID\" > {0}", logID.ToString());
                    try
                    {
                        using(IDataReader reader = cmd.ExecuteReader())
                        {

                            entries = GetEntriesFromReader(reader);
                        }
                    }
                    catch(Exception e)
                    {
                        if(e.Message.Contains("Table unknown"))
                        {
                            // An empty array rather than null, matching the result for a table
                            // that exists but has no newer rows.
                            return new LogEntries[0];
                        }else
                        {
                            throw e;
                        }
                    }
                }
            }
            return entries;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override int GetLastLogEntryID()
        {
            int lastID = 0;
            using(IDbConnection conn = _DBBase.GetAdoConnection())
            {
                conn.Open();
                using(IDbCommand cmd = conn.CreateCommand())
                {
                    cmd.CommandText = MAXLOGIDSQL;
                    try
                    {
                        using(IDataReader reader = cmd.ExecuteReader())
                        {
                            // On an empty table max returns one row holding null, so the DBNull
                            // check leaves lastID at 0; a stored value is read as a 32-bit
                            // integer.
                            if(reader.Read() && !reader.IsDBNull(0))
                            {
                                lastID = reader.GetInt32(0);
                            }
                        }
                    }
                    catch(Exception e)
                    {
                        if(e.Message.Contains("Table unknown"))
                        {
                            return 0;
                        }else
                        {
                            throw e;
                        }
                    }
                }
            }
            return lastID;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override LogEntries GetEntry(int logID)
        {
            LogEntries entry = null;
            using(IDbConnection conn = _DBBase.GetAdoConnection())
            {
                conn.Open();

                using(IDbCommand cmd = conn.CreateCommand())
                {
                    // Example: logID 7 produces where "LOGID" = 7; no matching row gives null
                    // through GetEntryFromReader.
                    cmd.CommandText = string.Format("SELECT * FROM \"LogEntries\" a where \"LOGID\" = {0}", logID.ToString());
                    try
                    {
                        using(IDataReader reader = cmd.ExecuteReader())
                        {
                            entry = GetEntryFromReader(reader);
                        }
                    }
                    catch(Exception e)
                    {
                        if(e.Message.Contains("Table unknown"))
                        {
                            return null;
                        }else
                        {
                            throw e;
                        }
                    }
                }
            }
            return entry;
        }
        /// <summary>
        /// Empty because the reader holds no connection or other resource between calls.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void Dispose()
        {
        }

        #endregion
    }
    #endregion
}
