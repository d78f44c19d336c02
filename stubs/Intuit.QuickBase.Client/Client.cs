// Stand-in for the Intuit QuickBase SDK (Intuit.QuickBase.Client): sign-in entry point and the client, application, table, column and record interfaces.
using System.Collections.Generic;
using System.Net;
using Intuit.QuickBase.Core;

namespace Intuit.QuickBase.Client
{
    public static class QuickBase
    {
        /// <summary>Signs in to QuickBase. The service cannot be reached from this build, so this always fails.</summary>
        public static IQClient Login(string username, string password)
        {
            throw new WebException("Not signed in: the QuickBase service cannot be reached from this build.", WebExceptionStatus.ConnectFailure);
        }
    }

    /// <summary>A signed-in QuickBase session.</summary>
    public interface IQClient
    {
        IQApplication Connect(string applicationId, string token);

        void Disconnect(IQApplication application);
    }

    /// <summary>A QuickBase application (database) and its tables, keyed by table id.</summary>
    public interface IQApplication
    {
        string ApplicationId { get; }

        Dictionary<string, IQTable> GetTables();

        IQTable GetTable(string tableId);
    }

    public interface IQTable
    {
        string TableId { get; }

        string TableName { get; }

        IList<IQColumn> Columns { get; }

        /// <summary>Records loaded by the last Query.</summary>
        IList<IQRecord> Records { get; }

        /// <summary>Loads all records of the table into Records.</summary>
        void Query();
    }

    public interface IQColumn
    {
        int ColumnId { get; }

        string ColumnName { get; }

        FieldType ColumnType { get; }
    }

    /// <summary>One record; values by column position or column name.</summary>
    public interface IQRecord
    {
        string this[int index] { get; }

        string this[string columnName] { get; }
    }
}
