/*
 * Defines a table whose columns follow the result schema of an SQL query run against the table's
 * cloud. Setting SqlQuery, or attaching to a new table while a query is stored, calls ReEvaluate.
 * ReEvaluate builds an NQuery Query, asks it for a schema-only DataTable and hands that to
 * SetCore. SetCore reconciles the table's columns with that schema in this order: drop columns
 * that no longer match, add new ones or update the types of surviving ones, then reorder to match
 * the schema. Load restores the query text without re-evaluating.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.ObjectModel;
using System.Data;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using NQuery;
using NQuery.Abacus;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
  /// <summary>
  /// A SQL-defined table
  /// </summary>
  public class TableSqlTransformation : TableTransformation
  {
    #region Internals
    /// <summary>
    /// This field is never null, because the setter and SetCore both map null to an empty string.
    /// </summary>
    private string _sqlQuery = string.Empty;
    #endregion

    #region Constructor
    public TableSqlTransformation()
      : base(null)
    {
    }
    #endregion

    #region SqlQuery
    /// <summary>
    /// The SQL Querry
    /// </summary>
    public string SqlQuery
    {
      get
      {
        return _sqlQuery;
      }
      set
      {
        if (value == null)
          value = string.Empty;
        if (value == _sqlQuery)
          return;

        // The field is stored before ReEvaluate because ReEvaluate reads it. The change event is
        // raised once, after the columns are rebuilt, since ReEvaluate passes notify false.
        _sqlQuery = value;
        ReEvaluate();

        RaisePropertyChanged("SqlQuery");
      }
    }
    #endregion
    #region XML
    public override XElement GetXml()
    {
      XElement result = base.GetXml();
      result.Add(new XElement("SqlQuery", SqlQuery));
      return result;
    }
    public override void Load(XElement root)
    {
      base.Load(root);
      // Assigns the field directly, so no re-evaluation or change notification happens. Element
      // returns null when there is no SqlQuery child.
      _sqlQuery = root.Element("SqlQuery").Value;
    }
    #endregion

    #region Update Methods and data
    /// <summary>
    /// Set the content of the table based on the sqlQuery (strip out unsupported functionality)
    /// </summary>
    public void Set(string sqlQuery, DataTable table)
    {
      PrismNullArgumentException.VerifyNotNull(this.Table, "Table");
      PrismNullArgumentException.VerifyNotNull(table, "table");
      // Unlike the ReEvaluate path, this raises the SqlQuery change event.
      SetCore(sqlQuery, table, true);
    }

    #region Internal utilities
    protected override void OnTableChanged(Table oldTable, Table newTable)
    {
      base.OnTableChanged(oldTable, newTable);
      // The old table's columns are cleared. The new table is cleared and rebuilt only when a
      // query is stored; with an empty query it keeps its columns.
      if (oldTable != null)
        oldTable.Columns.Clear();
      if (newTable != null)
      {
        if (!String.IsNullOrEmpty(_sqlQuery))
        {
          newTable.Columns.Clear();
          ReEvaluate();
        }
      }
    }

    private void SetCore(string sqlQuery, DataTable table, bool notify)
    {
      if (sqlQuery == null)
        sqlQuery = string.Empty;

      // Remove old columns
      foreach (Column column in this.Table.Columns.ToArray())
      {
        // A column is kept only if the schema has a column of the same name whose Caption equals
        // that name.
        if (!table.Columns.Contains(column.Name) || !(table.Columns[column.Name].Caption == column.Name))
          Table.Columns.Remove(column);
      }
      // Add new columns OR Update datatype
      foreach (DataColumn c in table.Columns)
      {
        Column column = Table.Columns[c.ColumnName];
        if (column == null)
          Table.Columns.Add(new Column(Table, c));
        else
        {
          // The finally block makes sure EndUpdate runs even if assigning ClrType throws.
          column.BeginUpdate();
          try
          {
            column.ClrType = c.DataType;

          }
          finally
          {
            column.EndUpdate();
          }
        }
      }
      // Reorder columns
      for (int i = 0; i < table.Columns.Count; i++)
      {
        // For example, with table columns [B, A] and schema [A, B], at i=0 the name A is found at
        // index 1 and moved to 0; at i=1 the name already matches.
        if (Table.Columns[i].Name != table.Columns[i].ColumnName)
        {
          int index = Table.Columns.IndexOf(table.Columns[i].ColumnName, true);
          if (index < 0 || index > this.Table.Columns.Count)
          {
            // The assert only reports the bad index; Move still runs with it.
            Prism.Runtime.Base.Online.ErrorReporting.Assert(false, "TableSqlTransformation", "SetCore", "Invalid index to move. Table: " + Table.Name + ", index: " + index);
          }
          Table.Columns.Move(index, i);
        }
      }
      _sqlQuery = sqlQuery;
      // Notify listeners
      if (notify)
        RaisePropertyChanged("SqlQuery");

    }
    private void ReEvaluate()
    {
      if (Table == null)
        return;
      // The cloud is cast to DataContext, and only the schema is requested, not rows.
      Query query = new Query(_sqlQuery, (DataContext)Table.Cloud, null);
      DataTable schema = query.ExecuteSchemaDataTable();
      SetCore(_sqlQuery, schema, false);
    }
    #endregion
    #endregion
  }
}
