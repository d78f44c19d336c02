/*
 * Holds helpers for setting up a table's connection and its query. ConnectivityTools turns stored
 * connectivity settings into the matching provider-specific ConnectionProperties. DefaultQuery
 * picks a table's query. It gives either a default query chosen from attributes on the database
 * type, or a column-value query whose prerequisite asks for the column's maximum.
 * TryUpdateTableQuery re-applies a column-value query after a table changes, and falls back to the
 * default query when its column is gone. ScheduleInfo is a timed action whose body reports
 * success.
 */
using System;
using System.Linq;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Access2007;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.Odbc;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;

using Prism.Libraries.QuestionComposition.UalClient;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using Prism.Runtime.AES.Managers.Timelines;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;



namespace LanveRel.InformationSourceManager.Abacus.Model
{
  /// <summary>
  /// Passes null to the base, and ExecutionBody returns SUCCESS without doing anything else.
  /// </summary>
  public class ScheduleInfo : TimedActionBase
  {
    #region constructors
    public ScheduleInfo()
      :base(null)
    {

    }
    #endregion

    #region Methods
    public override TimedActionBase.Result ExecutionBody()
    {
      return Result.SUCCESS;      
    }

    #endregion
  }

  /// <summary>
  /// Functions to help with the Cloud connectivity
  /// </summary>
  public static class ConnectivityTools
  {
    #region Conversion
    /// <summary>
    /// Parses the XML into ConnectivityProperties, then uses the dispatch below.
    /// </summary>
    internal static ConnectionProperties ToConnectionProperties(this XElement connectivityPropertiesXml)
    {
      ConnectivityProperties cp = ConnectivityProperties.Empty;
      cp.Load(connectivityPropertiesXml);

      return ToConnectionProperties(cp);
    }

    /// <summary>
    /// The first provider check that matches decides the type, and an unrecognised provider throws
    /// instead of returning null. The SQL branch also accepts any provider whose lowercased name
    /// contains "microsoft sql server". Only an exact match is rewritten: "Microsoft SQL Server"
    /// becomes "Sql", while "Microsoft SQL Server Native" is passed on unchanged.
    /// </summary>
    internal static ConnectionProperties ToConnectionProperties(ConnectivityProperties cp)
    {
      ConnectionProperties result = null;
      if (ProvidersService.IsExcelProvider(cp.Provider))
      {
        result = new FileConnectionProperties(cp.Provider, cp.Database, cp.Password, cp.Table, cp.Culture);
      }
      else if (ProvidersService.IsODBCProvider(cp.Provider))
      {
        result = new OdbcConnectionProperties(cp.ConnectionString, cp.SQL, cp.Table, cp.Culture);
      }
      else if (ProvidersService.IsCsvProvider(cp.Provider))
      {
        // If Additional is not an ICSVSchema, the cast gives null and that is passed.
        result = new CSVConnectionProperties(cp.Database, cp.Password, cp.Culture, cp.Additional as ICSVSchema);
      }
      else if (ProvidersService.IsAccessProvider(cp.Provider))
      {
        result = new Access2007ConnectionProperties(cp.Database, cp.UserName, cp.Password, cp.Table, cp.Culture);
      }
      else if (ProvidersService.IsSQLProvider(cp.Provider) || cp.Provider.ToLower().Contains("microsoft sql server"))
      {
        string provider = cp.Provider;
        if (cp.Provider.ToLower().Equals("microsoft sql server"))
        {
          provider = "Sql";
        }
        result = new DatabaseConnectionProperties(provider, cp.Server, -1, cp.Database, cp.Schema, cp.Table, cp.UserName, cp.Password, cp.Culture);
      }
      else
      {
        throw new NotImplementedException(string.Format("Unknown UalProvider name '{0}'", cp.Provider));
      }
      return result;
    }
    #endregion
  }


  public static class DefaultQuery
  {
    #region Methods
    /// <summary>
    /// Prefers DefaultQueryAttribute, then QueryRunnerAttribute, and otherwise AllQuery. Only
    /// attributes declared on the type itself are read, because inherit is false.
    /// </summary>
    private static Type GetDefaultQueryType(Type databaseType)
    {
      Type queryType = typeof(AllQuery);
      DefaultQueryAttribute dqa = databaseType.GetCustomAttributes(typeof(DefaultQueryAttribute), false).OfType<DefaultQueryAttribute>().FirstOrDefault();

      if (dqa != null)
      {
        queryType = dqa.QueryType;
      }
      else
      {
        QueryRunnerAttribute qra = databaseType.GetCustomAttributes(typeof(QueryRunnerAttribute), false).OfType<QueryRunnerAttribute>().FirstOrDefault();

        if (qra != null)
        {
          queryType = qra.QueryType;
        }
      }

      return queryType;
    }

    /// <summary>
    /// Returns true only when it installs a TableWhereColumnQuery. It throws for custom columns and
    /// derived tables. Accumulative connections get the default query and return false. Columns
    /// that are neither numeric nor date/time return false, and the query is also set to null when
    /// setDefaultIfFailed is true.
    /// </summary>
    internal static bool TrySetByColumnValueQuery(Column c, bool setDefaultIfFailed)
    {
      if (c == null)
      {
        return false;
      }

      if (c.IsCustom)
      {
        throw new ColumnException(c, string.Format("Cannot accumulate by Custom column ({0}).", c.Name));
      }

      if (c.Table.IsDerived)
      {
        throw new TableException(c.Table, string.Format("Cannot accumulate a custom table ({0}).", c.Table.Name));
      }

      if (c.Table.ConnectionProperties is IAccumulativeTableProperties)
      {
        c.Table.Query = GetDefaultQuery(c.Table);
        return false;
      }
      if (!c.IsNumeric && !c.IsDateTime)
      {
        if (setDefaultIfFailed)
        {
          c.Table.Query = null;
        }

        return false;
      }

      // The prerequisite asks for KnownColumnValues.Max of the physical column in this cloud. The
      // main query then compares the original column against it with <=.
      var prereq = new TableWhereColumnPrereqQuery(c.Table.PhysicalName, c.Cloud.ID, c.PhysicalName);
      {
        prereq.ColumnValue = KnownColumnValues.Max;
        prereq.ColumnType = c.DataType;
      }

      var query = new TableWhereColumnQuery(c.Table.OriginalName);
      {
        query.ColumnName = c.OriginalName;
        query.Operator = ComparisonOperator.LessThanOrEqualTo;
      }

      if (c.IsDateTime && c.Table.ConnectionProperties is IAccumulativeTableProperties)
      {
        var cleanupMethod = new TableWhereColumnPrereqQuery.DateTimeCleanUpMethod(
          TableWhereColumnPrereqQuery.DateTimeCleanUpMethod.DateTimeLevels.Day, 0) { Delta = -2 };
        query.Operator = ComparisonOperator.LessThan;
        prereq.CleanUpMethod = cleanupMethod;
      }

      query.PrereqQuery = prereq;
      // The schema is copied only when the connection type exposes one.
      if (c.Table.ConnectionProperties is ISchemaConnectionProperties)
      {
        query.Schema = ((ISchemaConnectionProperties)c.Table.ConnectionProperties).Schema;
      }
      c.Table.Query = query;

      return true;
    }

    /// <summary>
    /// Sets the query to null, not to the default query. This happens when the current column query
    /// targets c, or when its column no longer exists and setDefaultIfFailed is true. Any other
    /// query is left as it is.
    /// </summary>
    internal static bool TryUnsetByColumnValueQuery(Column c, bool setDefaultIfFailed)
    {
      if (c == null)
      {
        return false;
      }

      var query = c.Table.Query as TableWhereColumnQuery;

      if (query == null)
      {
        return false;
      }

      var match = c.Table.Columns.TryGetByOriginalName(query.ColumnName);

      if ((match == null && setDefaultIfFailed != false) || match == c)
      {
        c.Table.Query = null;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Suppose the query filters on "Amount" and that column was removed. The default query is
    /// installed if the flag allows it, and the method returns false. If the column is still
    /// present, TrySetByColumnValueQuery rebuilds the query and the method returns true whatever
    /// that call returns. Any other query is replaced by the default one only when the flag is set.
    /// </summary>
    internal static bool TryUpdateTableQuery(Table t, bool setDefaultIfFailed)
    {
      if (t == null)
      {
        return false;
      }

      if (t.Query is TableWhereColumnQuery)
      {
        var query = (TableWhereColumnQuery)t.Query;

        var column = t.Columns.TryGetByOriginalName(query.ColumnName);
        if (column == null)
        {
          if (setDefaultIfFailed)
          {
            t.Query = GetDefaultQuery(t);
          }

          return false;
        }

        TrySetByColumnValueQuery(column, setDefaultIfFailed);

        return true;
      }

      if (setDefaultIfFailed)
      {
        t.Query = GetDefaultQuery(t);
      }

      return false;
    }

    /// <summary>
    /// Returns AllQuery when the connection is empty or has no known database type. Otherwise it
    /// creates the chosen query type through its parameterless constructor. It then copies the SQL
    /// expression, table and schema from whichever connection interfaces match.
    /// </summary>
    internal static DatabaseQuery GetDefaultQuery(Table t)
    {
      PrismNullArgumentException.VerifyNotNull(t, "t");

      if (t.ConnectionProperties.IsEmpty)
      {
        return new AllQuery();
      }

      var databaseType = DatabaseManager.GetDatabaseType(t.ConnectionProperties);
      if (databaseType == null)
      {
        return new AllQuery();
      }

      DatabaseQuery query = (DatabaseQuery)Activator.CreateInstance(GetDefaultQueryType(databaseType));

      if (query is SqlQuery && t.ConnectionProperties is ISqlExpressionConnectionProperties)
      {
        ((SqlQuery)query).SqlExpression = ((ISqlExpressionConnectionProperties)t.ConnectionProperties).SqlExpression;
      }

      if (query is TableQuery && t.ConnectionProperties is ITableConnectionProperties)
      {
        ((TableQuery)query).Table = ((ITableConnectionProperties)t.ConnectionProperties).Table;
      }

      if (query is TableQuery && t.ConnectionProperties is ISchemaConnectionProperties)
      {
        ((TableQuery)query).Schema = ((ISchemaConnectionProperties)t.ConnectionProperties).Schema;
      }

      return query;
    }

    /// <summary>
    /// Returns Sync for every table without looking at t.
    /// </summary>
    internal static TableBuildBehavior GetDefaultBuildBehavior(Table t)
    {
      return TableBuildBehavior.Sync;
    }
    #endregion
  }

}
