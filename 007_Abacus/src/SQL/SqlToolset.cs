/*
 * Translates SQL written against logical DataTable and DataColumn definitions into physical SQL
 * through an AbacusContextGenerator, and orders tables so that each one follows the tables its
 * defining expression reads. The constructor loads the tables into a DataContext once. Every
 * GetPhysicalSql and GetDependencyTables call then builds a fresh generator from that context and
 * from the converters on top of the table and column naming stacks, so pushes and pops only affect
 * later calls. A lone column expression is wrapped in a marked SELECT, translated, and cut back
 * out. SortTables runs each table's expression through the dependency lookup to build a graph,
 * then sorts it topologically with the nested graph types.
 */
using System.Data;
using Prism.Runtime.Base.Exceptions;
using NQuery;
using NQuery.Abacus;
using Prism.Runtime.Base.Tools;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections;
using System.Text;

namespace Abacus.SQL
{

  /// <summary>
  /// State shared by all calls: the DataContext filled once at construction, the default ignored
  /// parts, the cloud version handed to the base converters, and the two converter stacks whose top
  /// entries drive translation.
  /// </summary>
  public class SqlToolset
  {
    #region Constants

    /// <summary>
    /// Keys into DataTable and DataColumn ExtendedProperties. In this class only TableExpression
    /// and ColumnExpression are read: their presence marks a table or column as custom, and their
    /// value gives its defining SQL.
    /// </summary>
    public static readonly string ExtendedProperty_PhysicalColumnName = "PCN";
    public static readonly string ExtendedProperty_PhysicalTableName = "PTN";
    public static readonly string ExtendedProperty_TableSchemaName = "TSN";
    public static readonly string ExtendedProperty_TableExpression = "TEXP";
    public static readonly string ExtendedProperty_ColumnExpression = "CEXP";

    /// <summary>
    /// Template for translating a lone column expression. {0} is the expression and {1} is the
    /// table name, used both as the bracketed table and as its quoted alias. The START and END
    /// comments mark the span that GetUnrappedSql cuts back out.
    /// </summary>
    private const string SQL_WRAP_COUMN_WITHOUT_NAME =
      "SELECT (\r\n/*START*/{0}/*END*/\r\n) FROM [{1}] \"{1}\"";
    /// <summary>
    /// Same as the template above, but {1} aliases the selected expression and {2} is the table
    /// name.
    /// </summary>
    private const string SQL_WRAP_COUMN_WITH_NAME =
      "SELECT (\r\n/*START*/{0}/*END*/\r\n) AS \"{1}\" FROM [{2}] \"{2}\"";

    #endregion

    #region SqlParts

    /// <summary>
    /// Bit flags, so clauses can be combined with |. ALL is 0x3F, the OR of the six clause bits.
    /// </summary>
    [Flags]
    public enum SqlParts
    {
      NONE = 0x0,
      SELECT = 0x1,
      FROM = 0x2,
      WHERE = 0x4,
      GROUP_BY = 0x8,
      HAVING = 0x10,
      ORDER_BY = 0x20,

      ALL = 0x3F
    }

    /// <summary>
    /// Default clauses to leave out, used by the overloads that take no SqlParts argument. It is
    /// NONE (zero) unless the third constructor or IgnoredParts sets it.
    /// </summary>
    private SqlParts _ignoredParts;

    #endregion

    /// <summary>
    /// True when every bit of toTest is also set in inHere. For example, IsIn(WHERE, FROM|WHERE) is
    /// true, IsIn(WHERE|HAVING, WHERE) is false, and IsIn(NONE, x) is true for any x.
    /// </summary>
    public static bool IsIn(SqlParts toTest, SqlParts inHere)
    {
      return ((toTest & inHere) == toTest);
    }

    #region Init

    /// <summary>
    /// Schema source for every generator. Only InitDataContext fills it, during construction.
    /// </summary>
    private DataContext _dataContext = new DataContext(null);

    /// <summary>
    /// The bottom entry is a BasicPhysicalNameConverter that the pop and reset methods never
    /// remove, so Peek always returns a converter. The top entry is the one translation uses.
    /// </summary>
    private Stack<IStringManipulator> _tableNamingStack = new Stack<IStringManipulator>(
      new List<IStringManipulator>() { new BasicPhysicalNameConverter(null) });
    private Stack<IStringManipulator> _columnNamingStack = new Stack<IStringManipulator>(
      new List<IStringManipulator>() { new BasicPhysicalNameConverter(null) });

    private Version _cloudVersion;

    /// <summary>
    /// Shared by the public constructors. Assigning through the property hands a non-null version
    /// to both base converters; a null version makes the setter return early, because _cloudVersion
    /// also starts null.
    /// </summary>
    private SqlToolset(Version cloudVersion)
    {
      this.CloudVersion = cloudVersion;
    }

    public SqlToolset(IEnumerable<DataTable> tables, Version cloudVersion)
      : this(cloudVersion)
    {
      PrismNullArgumentException.VerifyNotNull(tables, "tables");
      this.Tables = tables;
      // The sequence is enumerated once, by ToArray, when the DataSet is built, and the context is
      // not rebuilt afterwards.
      InitDataContext(tables);
    }

    public SqlToolset(IEnumerable<DataTable> tables, Version cloudVersion, SqlParts ingoredParts)
      : this(tables, cloudVersion)
    {
      // Runs after the two-argument constructor, so the DataContext is already filled when the
      // default ignored parts are stored.
      this._ignoredParts = ingoredParts;
    }

    public IEnumerable<DataTable> Tables { get; private set; }

    #endregion

    public SqlParts IgnoredParts
    {
      get
      {
        return this._ignoredParts;
      }
      set
      {
        this._ignoredParts = value;
      }
    }

    public Version CloudVersion
    {
      get
      {
        return this._cloudVersion;
      }
      set
      {
        // Both null, or equal: nothing changes. A non-null value replacing null falls through,
        // because the first test needs both sides null.
        if ((this._cloudVersion == null && value == null) ||
          (this._cloudVersion != null && this._cloudVersion.Equals(value)))
        {
          return;
        }

        this._cloudVersion = value;

        // Stack enumeration runs from top to bottom, so First picks the topmost
        // BasicPhysicalNameConverter. That is the bottom base entry unless another converter of
        // that type was pushed above it.
        this._tableNamingStack
          .OfType<BasicPhysicalNameConverter>()
          .First().CloudVersion = value;

        this._columnNamingStack
          .OfType<BasicPhysicalNameConverter>()
          .First().CloudVersion = value;
      }
    }

    private void InitDataContext(DataSet dataSet)
    {
      this._dataContext.AddTablesAndRelations(dataSet);
    }

    private void InitDataContext(IEnumerable<DataTable> tables)
    {
      // A DataTable can belong to only one DataSet, so AddRange throws an ArgumentException for a
      // table that already sits in another DataSet.
      DataSet dataSet = new DataSet();
      dataSet.Tables.AddRange(tables.ToArray());
      InitDataContext(dataSet);
    }

    /// <summary>
    /// The pushed converter becomes the one Peek returns for table names in every later
    /// translation, until it is popped.
    /// </summary>
    public void PushTablePhysicalNameConverter(IStringManipulator converter)
    {
      if (this._tableNamingStack == null)
        return;

      this._tableNamingStack.Push(converter);
    }

    /// <summary>
    /// The Count &lt;= 1 guard keeps the base converter, so an extra pop is a silent no-op instead
    /// of an InvalidOperationException from Stack.Pop.
    /// </summary>
    public void PopTablePhysicalNameConverter()
    {
      if ((this._tableNamingStack == null) ||
        (this._tableNamingStack.Count <= 1))
      {
        return;
      }

      this._tableNamingStack.Pop();
    }

    /// <summary>
    /// Pops back to the base converter, undoing any number of pushes at once.
    /// </summary>
    public void ResetTablePhysicalNameConverter()
    {
      if (this._tableNamingStack == null)
        return;

      while (this._tableNamingStack.Count > 1)
      {
        this._tableNamingStack.Pop();
      }
    }

    /// <summary>
    /// Column counterpart of PushTablePhysicalNameConverter. The pushed converter is what Peek
    /// supplies for column names until it is popped.
    /// </summary>
    public void PushColumnPhysicalNameConverter(IStringManipulator converter)
    {
      if (this._columnNamingStack == null)
        return;

      this._columnNamingStack.Push(converter);
    }

    /// <summary>
    /// Never removes the last entry, so the base column converter survives any number of calls.
    /// </summary>
    public void PopColumnPhysicalNameConverter()
    {
      if ((this._columnNamingStack == null) ||
        (this._columnNamingStack.Count <= 1))
      {
        return;
      }

      this._columnNamingStack.Pop();
    }

    public void ResetColumnPhysicalNameConverter()
    {
      if (this._tableNamingStack == null)
        return;

      // Pops every pushed column converter, leaving only the base one.
      while (this._columnNamingStack.Count > 1)
      {
        this._columnNamingStack.Pop();
      }
    }

    #region GetPhysicalSql

    #region Internals

    /// <summary>
    /// Maps each local flag onto the generator's own SqlParts enum. For example, FROM|ORDER_BY
    /// becomes FromClause|OrderByClause, and NONE becomes None.
    /// </summary>
    private AbacusMetadata.SqlParts Convert(SqlParts sqlParts)
    {
      AbacusMetadata.SqlParts result = AbacusMetadata.SqlParts.None;

      if (IsIn(SqlParts.SELECT, sqlParts))
      {
        result |= AbacusMetadata.SqlParts.SelectClause;
      }
      if (IsIn(SqlParts.FROM, sqlParts))
      {
        result |= AbacusMetadata.SqlParts.FromClause;
      }
      if (IsIn(SqlParts.WHERE, sqlParts))
      {
        result |= AbacusMetadata.SqlParts.WhereClause;
      }
      if (IsIn(SqlParts.GROUP_BY, sqlParts))
      {
        result |= AbacusMetadata.SqlParts.GroupByClause;
      }
      if (IsIn(SqlParts.HAVING, sqlParts))
      {
        result |= AbacusMetadata.SqlParts.HavingClause;
      }
      if (IsIn(SqlParts.ORDER_BY, sqlParts))
      {
        result |= AbacusMetadata.SqlParts.OrderByClause;
      }

      return result;
    }

    private string GetWrappedSql(string columnExpression, string tableName)
    {
      return string.Format(SQL_WRAP_COUMN_WITHOUT_NAME,
        columnExpression,
        tableName);
    }

    /// <summary>
    /// The argument order differs from the placeholder order: columnName fills {1} and tableName
    /// fills {2}.
    /// </summary>
    private string GetWrappedSql(string columnExpression, string tableName,
      string columnName)
    {
      return string.Format(SQL_WRAP_COUMN_WITH_NAME,
        columnExpression,
        columnName,
        tableName);
    }

    private string GetUnrappedSql(string sql)
    {
      if (string.IsNullOrEmpty(sql))
      {
        return string.Empty;
      }

      string begin = "/*START*/";
      string end = "/*END*/";

      int firstIndex = sql.IndexOf(begin) + begin.Length;
      int lastIndex = sql.LastIndexOf(end) - 1;
      int length = lastIndex - firstIndex + 1;

      return sql.Substring(firstIndex, length);
    }

    #endregion

    #region GetPhysicalSql(string sql, out IEnumerable<KeyValuePair<string,string>> dependencyTables)

    /// <summary>
    /// Uses the instance's IgnoredParts as the clauses to skip.
    /// </summary>
    public string GetPhysicalSql(string sql, 
      out IEnumerable<KeyValuePair<string,string>> dependencyTables)
    {
      return GetPhysicalSql(sql, out dependencyTables, this._ignoredParts);
    }

    /// <summary>
    /// Builds a new generator on each call from the current top converters. InvolvedTables is
    /// materialized with ToList here, so the caller gets a filled list rather than a deferred
    /// query.
    /// </summary>
    public string GetPhysicalSql(string sql,
      out IEnumerable<KeyValuePair<string, string>> dependencyTables,
      SqlParts ignoredParts)
    {
      AbacusContextGenerator generator = new AbacusContextGenerator(
        this._dataContext, 
        this._tableNamingStack.Peek(), 
        this._columnNamingStack.Peek());

      AbacusMetadata abacusMetadata = generator.Generate(sql, 
        Convert(ignoredParts));
      dependencyTables = abacusMetadata.InvolvedTables.ToList();
      return abacusMetadata.PreProcessedQuery;
    }

    #endregion

    #region

    public string GetPhysicalSql(string sql)
    {
      return GetPhysicalSql(sql, this._ignoredParts);
    }

    /// <summary>
    /// Same translation as the overload above, but the involved tables are discarded.
    /// </summary>
    public string GetPhysicalSql(string sql, SqlParts ignoredParts)
    {
      AbacusContextGenerator generator = new AbacusContextGenerator(
        this._dataContext,
        this._tableNamingStack.Peek(),
        this._columnNamingStack.Peek());

      AbacusMetadata abacusMetadata = generator.Generate(sql,
        Convert(ignoredParts));
      return abacusMetadata.PreProcessedQuery;
    }

    #endregion

    #region GetPhysicalSql(string columnExpression, string tableName)

    /// <summary>
    /// Wraps the expression as a one-column SELECT over the table and translates it with the
    /// instance defaults. It then returns only the translated expression, cut out between the
    /// markers.
    /// </summary>
    public string GetPhysicalSql(string columnExpression, string tableName)
    {
      return GetUnrappedSql(GetPhysicalSql(GetWrappedSql(columnExpression,
        tableName)));
    }

    #endregion

    #region GetPhysicalSql(string columnExpression, string tableName,
    //  SqlParts ignoredParts)

    public string GetPhysicalSql(string columnExpression, string tableName,
      SqlParts ignoredParts)
    {
      // Same wrap, translate and unwrap sequence, but with the clauses to skip given by the
      // caller.
      return GetUnrappedSql(GetPhysicalSql(GetWrappedSql(columnExpression,
        tableName), ignoredParts));
    }

    #endregion

    #region GetPhysicalSql(string columnExpression, string tableName,
    //  out IEnumerable<KeyValuePair<string, string>> dependencyTables)

    public string GetPhysicalSql(string columnExpression, string tableName,
      out IEnumerable<KeyValuePair<string, string>> dependencyTables)
    {
      return GetUnrappedSql(GetPhysicalSql(GetWrappedSql(columnExpression,
        tableName), out dependencyTables));
    }

    #endregion

    #region GetPhysicalSql(string columnExpression, string tableName,
    //  out IEnumerable<KeyValuePair<string, string>> dependencyTables,
    //  SqlParts ignoredParts)

    public string GetPhysicalSql(string columnExpression, string tableName,
      out IEnumerable<KeyValuePair<string, string>> dependencyTables, 
      SqlParts ignoredParts)
    {
      return GetUnrappedSql(GetPhysicalSql(GetWrappedSql(
        columnExpression, tableName), out dependencyTables, ignoredParts));
    }

    #endregion

    #region GetPhysicalSql(string columnExpression, string tableName,
    //  string columnName)

    public string GetPhysicalSql(string columnExpression, string tableName,
      string columnName)
    {
      // Passes NONE explicitly, so this overload skips no clauses whatever IgnoredParts holds.
      return GetPhysicalSql(columnExpression, tableName,
        columnName, SqlParts.NONE);
    }

    #endregion

    #region GetPhysicalSql(string columnExpression, string tableName,
    //  string columnName, out IEnumerable<KeyValuePair<string, string>> dependencyTables)

    public string GetPhysicalSql(string columnExpression, string tableName,
      string columnName, 
      out IEnumerable<KeyValuePair<string, string>> dependencyTables)
    {
      // Aliased wrap, translated with the instance's IgnoredParts. The dependency tables come from
      // the whole wrapped SELECT, which includes tableName in its FROM.
      return GetUnrappedSql(GetPhysicalSql(GetWrappedSql(
        columnExpression, tableName, columnName), out dependencyTables));
    }

    #endregion

    #region GetPhysicalSql(string columnExpression, string tableName,
    //  string columnName, SqlParts ignoredParts)

    public string GetPhysicalSql(string columnExpression, string tableName,
      string columnName, SqlParts ignoredParts)
    {
      return GetUnrappedSql(GetPhysicalSql(GetWrappedSql(
        columnExpression, tableName, columnName), 
        ignoredParts));
    }

    #endregion

    #region GetPhysicalSql(string columnExpression, string tableName,
    //  string columnName, out IEnumerable<KeyValuePair<string, string>> dependencyTables,
    //  SqlParts ignoredParts)

    public string GetPhysicalSql(string columnExpression, string tableName,
      string columnName,
      out IEnumerable<KeyValuePair<string, string>> dependencyTables,
      SqlParts ignoredParts)
    {
      return GetUnrappedSql(GetPhysicalSql(GetWrappedSql(columnExpression,
        tableName,
        columnName), out dependencyTables, ignoredParts));
    }

    #endregion

    #endregion

    #region

    #region GetDependencyTables(string sql, SqlParts ignoredParts)

    /// <summary>
    /// Returns the generator's involved-table pairs. Their Key is what the DataTable overload below
    /// matches against DataTable.TableName.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string>> GetDependencyTables(string sql)
    {
      return GetDependencyTables(sql, this._ignoredParts);
    }

    /// <summary>
    /// Runs a full Generate only to read InvolvedTables; the translated query is thrown away.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string>> GetDependencyTables(string sql,
      SqlParts ignoredParts)
    {
      AbacusContextGenerator generator = new AbacusContextGenerator(
        this._dataContext,
        this._tableNamingStack.Peek(),
        this._columnNamingStack.Peek());

      AbacusMetadata abacusMetadata = generator.Generate(sql,
        Convert(ignoredParts));

      return abacusMetadata.InvolvedTables.ToList();
    }

    #endregion

    #region IEnumerable<DataTable> GetDependencyTables(string sql, IEnumerable<DataTable> tables)

    /// <summary>
    /// Uses the instance's IgnoredParts. For each involved-table key it takes the first table whose
    /// TableName matches, ignoring case. Enumerable.First throws InvalidOperationException when
    /// nothing matches, and a key listed twice adds the same table twice.
    /// </summary>
    public IEnumerable<DataTable> GetDependencyTables(string sql,
      IEnumerable<DataTable> tables)
    {
      List<DataTable> dependencies = null;

      IEnumerable<KeyValuePair<string, string>> result = GetDependencyTables(sql);
      dependencies = new List<DataTable>();
      foreach (KeyValuePair<string, string> tuple in result)
      {
        dependencies.Add(
          tables.First(dt => dt.TableName.Equals(
            tuple.Key, StringComparison.OrdinalIgnoreCase)));
      }

      return dependencies;
    }

    #endregion

    #region GetColumnExpressionDependencyTables

    /// <summary>
    /// Example: ("A+B", "T") resolves "select A+B from T". The table name is inserted without
    /// brackets.
    /// </summary>
    public IEnumerable<DataTable> GetColumnExpressionDependencyTables(string expression,
      string tableName, IEnumerable<DataTable> tables)
    {
      return GetDependencyTables(string.Format("select {0} from {1}",
        expression, tableName), tables);
    }

    #endregion

    #endregion

    #region SQL Sort

    #region IsCustom | IsBase

    /// <summary>
    /// A table or column counts as custom exactly when its expression key is present, whatever
    /// value is stored. Each IsBase is the negation of the matching IsCustom.
    /// </summary>
    internal static bool IsCustom(DataTable table)
    {
      return
        table.ExtendedProperties.Contains(SqlToolset.ExtendedProperty_TableExpression);
    }

    internal static bool IsBase(DataTable table)
    {
      return
        !table.ExtendedProperties.Contains(SqlToolset.ExtendedProperty_TableExpression);
    }

    internal static bool IsCustom(DataColumn column)
    {
      return
        column.ExtendedProperties.Contains(SqlToolset.ExtendedProperty_ColumnExpression);
    }

    internal static bool IsBase(DataColumn column)
    {
      return
        !column.ExtendedProperties.Contains(SqlToolset.ExtendedProperty_ColumnExpression);
    }

    #endregion

    #region GetExpression

    /// <summary>
    /// A custom column returns its stored value cast to string. A base column returns its bracketed
    /// name, e.g. "[Price]".
    /// </summary>
    internal static string GetExpression(DataColumn column)
    {
      if (IsCustom(column))
      {
        return (string)column.ExtendedProperties[ExtendedProperty_ColumnExpression];
      }
      return string.Format("[{0}]", column.ColumnName);
    }

    /// <summary>
    /// Builds the SQL whose dependencies define the table. A base table T with columns Id and Name
    /// gives "SELECT [Id]", a line break, ", [Name]", a line break, then " FROM [T]", because
    /// AppendLine ends each column.
    /// </summary>
    internal static string GetExpression(DataTable table)
    {
      if (IsCustom(table))
      {
        return (string)table.ExtendedProperties[ExtendedProperty_TableExpression];
      }

      StringBuilder builder = new StringBuilder();
      bool first = true;
      foreach (DataColumn column in table.Columns)
      {
        if (first)
          first = false;
        else
          builder.Append(", ");

        builder.AppendLine(GetExpression(column));
      }


      return string.Format("SELECT {0} FROM [{1}]", builder.ToString(), table.TableName);
    }

    #endregion

    #region SortTables

    /// <summary>
    /// Returns true and fills result in dependency-first order when no cycle is found. Otherwise
    /// cycle holds one dependent/dependency pair. Both lists are cleared, so they must not be null.
    /// A null tables returns false and leaves both lists untouched.
    /// </summary>
    public bool SortTables(List<DataTable> tables, List<DataTable> result, 
      List<DataTable> cycle)
    {
      if ((this._dataContext == null) || (tables == null))
      {
        return false;
      }

      Graph<TableNode, TablesEdge, DataTable, TableNode, TableNode> g;
      g = new Graph<TableNode, TablesEdge, DataTable, TableNode, TableNode>();
      //create nodes
      tables.ForEach(dt => g.Nodes.Add(new TableNode(dt)));
      //create edges
      foreach (DataTable t in tables)
      {
        // Each expression is resolved against this same list, so every table an expression names
        // must be in tables.
        IEnumerable<DataTable> dependencies = GetDependencyTables(
          GetExpression(t), tables);

        foreach (DataTable dependencyT in dependencies)
        {
          // Self-references are skipped, so a table that reads itself is not reported as a cycle.
          // Each edge runs from the dependent table (Node1) to the table it reads (Node2). g[t]
          // finds the node because Node.Equals accepts bare data.
          if (dependencyT != t)
            g.Edges.Add(new TablesEdge(g[t], g[dependencyT]));
        }
      }

      List<TableNode> cycleNode = null;
      // cycleNode comes back null when GetCycle finds no out-of-order edge.
      List<TableNode> sortedNode = GraphUtils.TopologicalSort(g.Nodes, g.Edges,
        out cycleNode);
      result.Clear();
      sortedNode.ForEach(n => result.Add(n.Data));
      //check for cycles
      cycle.Clear();
      if (cycleNode != null)
        cycleNode.ForEach(cn => cycle.Add(cn.Data));

      return cycle.Count == 0;
    }

    #endregion

    class GraphUtils
    {
      /// <summary>
      /// Post-order depth-first visit. The node leaves the unvisited list before recursing, so a
      /// node reached again while still on the path is skipped and ends up after its dependent.
      /// Outgoing edges are removed so each edge is followed only once, and dependencies are added
      /// before the node itself.
      /// </summary>
      private static void VisitTopologicalSortedNode(TableNode node, 
        List<TableNode> unvisitedNodes,
        List<TablesEdge> unvisitedEdges, 
        List<TableNode> result)
      {
        if (unvisitedNodes.Contains(node))
        {
          unvisitedNodes.Remove(node);

          List<TablesEdge> neighborEdges = unvisitedEdges.Where(e => 
            e.Node1.Equals(node)).ToList();
          List<TableNode> neighbors = new List<TableNode>();
          neighborEdges.ForEach(e => neighbors.Add(e.Node2));

          neighborEdges.ForEach(e => 
            unvisitedEdges.Remove(e));

          neighbors.ForEach(n => 
            VisitTopologicalSortedNode(n, unvisitedNodes, unvisitedEdges, result));

          result.Add(node);
        }
      }

      /// <summary>
      /// Walks the sorted nodes and their original outgoing edges, and returns the first pair whose
      /// target sits later than its source. Example with A reading B and B reading A: the sort
      /// gives [B, A]; the edge B→A has its target at index 1, which is greater than 0, so the
      /// result is [B, A].
      /// </summary>
      private static List<TableNode> GetCycle(List<TableNode> sortedNodes,
        List<TablesEdge> edges)
      {
        foreach (TableNode node in sortedNodes)
        {
          foreach (TablesEdge edge in edges.Where(e => e.Node1.Equals(node)))
          {
            int edgeNode1Index = sortedNodes.IndexOf(edge.Node2);
            int nodeIndex = sortedNodes.IndexOf(node);
            if (edgeNode1Index > nodeIndex)
            {
              return new List<TableNode>() { node, edge.Node2 };
            }
          }
        }

        return null;
      }

      /// <summary>
      /// Visits copies of the node and edge lists, so the graph's own lists stay intact; GetCycle
      /// still checks the full original edges. Starting a visit from each node in list order also
      /// covers tables with no edges. Example: T1 reads T2, which gives [T2, T1].
      /// </summary>
      public static List<TableNode> TopologicalSort(
        List<TableNode> nodes, List<TablesEdge> edges, out List<TableNode> cycle)
      {
        List<TableNode> sorted = new List<TableNode>();

        List<TableNode> unvisitedNodes = new List<TableNode>();
        nodes.ForEach(n => unvisitedNodes.Add(n));

        List<TablesEdge> unvisitedEdges = new List<TablesEdge>();
        edges.ForEach(e => unvisitedEdges.Add(e));

        nodes.ToList().ForEach(n => VisitTopologicalSortedNode(n, unvisitedNodes, 
          unvisitedEdges, sorted));

        cycle = GetCycle(sorted, edges);

        return sorted;
      }
    }

    /// <summary>
    /// The parameterless constructor starts with empty lists, while the second constructor keeps
    /// the caller's lists as given.
    /// </summary>
    class Graph<N, E, NT, ET1, ET2>
      where N : Node<NT>
      where E : Edge<ET1, ET2>
    {
      private List<N> _nodes;
      private List<E> _edges;

      public Graph()
      {
        this._nodes = new List<N>();
        this._edges = new List<E>();
      }

      public Graph(List<N> nodes, List<E> edges)
      {
        this._nodes = nodes;
        this._edges = edges;
      }

      public List<N> Nodes
      {
        get
        {
          return this._nodes;
        }
      }

      public List<E> Edges
      {
        get
        {
          return this._edges;
        }
      }

      /// <summary>
      /// Lookup by wrapped data, which works because Node.Equals also matches bare data. It returns
      /// default(N), which is null for reference types, when no node matches.
      /// </summary>
      public N this[object data]
      {
        get
        {
          if (this._nodes.Any(n => n.Equals(data)))
          {
            return this._nodes.First(n => n.Equals(data));
          }
          return default(N);
        }
      }

      /// <summary>
      /// Returns the targets of edges whose source equals element. It returns null, not an empty
      /// list, when the edge list is null.
      /// </summary>
      public IEnumerable<ET2> GetNeighbors(object element)
      {
        List<ET2> result = new List<ET2>();
        if (this._edges == null)
          return null;
        this._edges.Where(e => e.Node1.Equals(element)).ToList().ForEach(
          e => result.Add(e.Node2));
        return result;
      }
    }

    abstract class Node<T>
    {
      private T _t;

      public Node(T data)
      {
        this._t = data;
      }

      public T Data
      {
        get
        {
          return this._t;
        }
      }

      /// <summary>
      /// A node equals another node with equal data, and it also equals its bare data object.
      /// List.Contains, Remove and IndexOf over TableNode lists, and the graph indexer, rely on
      /// this.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (obj is Node<T>)
          return this.Data.Equals((obj as Node<T>).Data);
        return this.Data.Equals(obj);
      }
    }

    class TableNode : Node<DataTable>
    {
      public TableNode(DataTable dataTable)
        : base(dataTable)
      { }
    }

    /// <summary>
    /// Directed pair. In SortTables, Node1 depends on Node2.
    /// </summary>
    abstract class Edge<T1, T2>
    {
      private T1 _node1;
      private T2 _node2;

      public Edge(T1 node1, T2 node2)
      {
        this._node1 = node1;
        this._node2 = node2;
      }

      public T1 Node1
      {
        get
        {
          return this._node1;
        }
      }

      public T2 Node2
      {
        get
        {
          return this._node2;
        }
      }
    }

    class TablesEdge : Edge<TableNode, TableNode>
    {
      public TablesEdge(TableNode node1, TableNode node2)
        : base(node1, node2)
      {
      }
    }

    #endregion

  }
}
