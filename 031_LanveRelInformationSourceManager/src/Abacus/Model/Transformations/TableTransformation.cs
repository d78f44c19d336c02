/*
 * Base for transformations that derive one table from a collection of nested tables. A
 * transformation is bound to one Table through AttachToTable and DettachFromTable. Those two keep
 * Table.Transformation and each nested table's Parent consistent. Changes to the nested Tables
 * collection are routed into register and unregister steps. Those steps set Parent, replay each
 * column as added or removed to the virtual Handle methods, mark the cloud dirty and raise
 * TablesAdded or TablesRemoved. Load sets IsInitializing while reading the XML, so the column
 * handlers and both events are skipped during that time. Create picks the concrete subclass from
 * the XML element name.
 */
using System;
using System.Collections.Generic;
using Prism.Runtime.Base.ObjectModel;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using System.Collections.Specialized;
using System.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Events;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
  public abstract class TableTransformation : BindableObject
  {
    #region Events
    public event EventHandler<TablesEventArgs> TablesAdded;
    public event EventHandler<TablesEventArgs> TablesRemoved;
    #endregion

    #region Internals
    private Table _table;
    private TableTransformationTables _tables;
    /// <summary>
    /// Mirrors the tables that went through registration. A Reset carries no old items, so this
    /// list is the only way to work out which tables were dropped.
    /// </summary>
    private readonly List<Table> _registeredTables = new List<Table>();
    #endregion

    #region Constructor
    protected TableTransformation(Table table)
        : base(table)
    {
      _tables = new TableTransformationTables(this);
      // The subscription is made once here, so changes to the nested collection go through
      // registration for the object's whole lifetime.
      _tables.CollectionChanged += NestedTablesCollectionChanged;
      if (table != null)
        this.AttachToTable(table);
    }
    #endregion

    #region Methods
    public virtual void Update(TableTransformation instance)
    {
    }
    #endregion

    #region Propetries
    public Tables Tables
    {
      get { return _tables; }
    }

    public bool IsInitializing { get; protected set; }
    #endregion

    #region Hirarchy Helper

    internal void AttachToTable(Table t)
    {
      // If the target table belongs to another transformation, that one is detached first, which
      // clears its nested tables' parents and its own Table.
      if (t.Transformation != null && t.Transformation != this)
      {
        // Our tabletransformation is at the moment bound to another table.
        // We want to detach from it, so that we can attach to 't'.
        t.Transformation.DettachFromTable();
      }
      // Assigning Table runs OnTableChanged before the table's back-reference is set.
      this.Table = t;
      t.Transformation = this;

      // Fix up the nested tables hirarchy
      foreach (var table in _tables)
      {
        table.Parent = t;
      }
    }

    internal void DettachFromTable()
    {
      // Remove parent from nested tables
      foreach (Table nestedTable in _tables)
      {
        // Nested tables are unparented first. Table is nulled last, so OnTableChanged receives the
        // old table as oldTable.
        nestedTable.Parent = null;
      }

      // Remove from table
      if (Table != null)
        Table.Transformation = null;
      this.Table = null;
    }

    #region Handle change notification from table
    /// <summary>
    /// Each base column handler only marks the cloud dirty, and only when the transformation is
    /// bound and not initializing. Subclasses override these handlers to maintain their own derived
    /// columns.
    /// </summary>
    protected internal virtual void HandleColumnRemoved(Column column)
    {
      if(IsInitializing)
        return;

      if (this.Table != null)
        this.Table.Cloud.IsDirty = true;
    }

    protected internal virtual void HandleColumnAdded(Column column)
    {
      if (IsInitializing)
        return;

      if (this.Table != null)
        this.Table.Cloud.IsDirty = true;
    }

    protected internal virtual void HandleColumnNameChanged(Column column)
    {
      if (IsInitializing)
        return;

      if (this.Table != null)
        this.Table.Cloud.IsDirty = true;
    }

    protected internal virtual void HandleColumnIsVisibleChanged(Column column)
    {
      if (IsInitializing)
        return;

      if (this.Table != null)
        this.Table.Cloud.IsDirty = true;
    }

    #endregion
    #endregion

    #region NestedTables
    private void NestedTablesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      if (e.Action == NotifyCollectionChangedAction.Add)
        this.OnTablesAdded(e.NewItems.Cast<Table>());
      else if (e.Action == NotifyCollectionChangedAction.Remove)
        OnTablesRemoved(e.OldItems.Cast<Table>());
      else if (e.Action == NotifyCollectionChangedAction.Replace)
      {
        OnTablesRemoved(e.OldItems.Cast<Table>());
        OnTablesAdded(e.NewItems.Cast<Table>());
      }
      else if (e.Action == NotifyCollectionChangedAction.Reset)
        OnTablesRemoved(_registeredTables.Except(_tables).ToList());
    }

    protected virtual void RegisterNestedTable(Table table)
    {
      table.Parent = this.Table;
      // Each existing column of the new nested table is replayed as an added column, so an
      // override can build derived columns for it.
      foreach (var column in table.Columns)
      {
        this.HandleColumnAdded(column);
      }

      // Mark the cloud as dirty
      if (this.Table != null)
        this.Table.Cloud.IsDirty = true;
    }

    protected virtual void UnRegisterNestedTable(Table table)
    {
      table.Parent = null;
      foreach (var column in table.Columns)
      {
        HandleColumnRemoved(column);
      }

      // Mark the cloud as dirty
      if (this.Table != null)
        this.Table.Cloud.IsDirty = true;
    }

    protected virtual void OnTableChanged(Table oldTable, Table newTable)
    {
    }
    private void OnTablesRemoved(IEnumerable<Table> tables)
    {
      foreach (var table in tables)
      {
        // The bookkeeping and unregistration still run while initializing; only the TablesRemoved
        // event is skipped.
        _registeredTables.Remove(table);
        UnRegisterNestedTable(table);
      }
      if(IsInitializing)
        return;

      if (TablesRemoved != null)
        TablesRemoved(this, new TablesEventArgs(tables));
    }

    private void OnTablesAdded(IEnumerable<Table> tables)
    {
      foreach (var table in tables)
      {
        // Registration still runs during Load; IsInitializing only causes the column handlers to
        // return early and the event to be skipped.
        _registeredTables.Add(table);
        RegisterNestedTable(table);
      }

      if (IsInitializing)
        return;
      if (TablesAdded != null)
        TablesAdded(this, new TablesEventArgs(tables));
    }


    public IEnumerable<Table> GetAllTables()
    {
      var result = new List<Table>();
      // Works depth-first, so a derived nested table's own sources come before it. For example, A
      // derived from B and C yields [B, C, A].
      foreach (var t in this.Tables)
      {
        if (t.IsDerived)
          result.AddRange(t.Transformation.GetAllTables());
        result.Add(t);
      }
      return result;
    }
    #endregion

    #region Table
    public Table Table 
    {
      get { return _table; }
      protected set
      {
        Table old = _table;
        _table = value;
        // OnTableChanged is called on every assignment, including when the same table is assigned
        // again.
        OnTableChanged(old,value);
      }
    }
    #endregion

    #region XML Serialization
    public virtual XElement GetXml()
    {
      var result = new XElement(this.GetType().Name);
      // The element is written only when there are nested tables; Load treats a missing element as
      // nothing to load.
      if (!_tables.IsEmpty)
      {
        result.Add(new XElement("Transformation.Tables", _tables.GetXml()));
      }
      return result;
    }

    public virtual void Load(XElement root)
    {
      PrismNullArgumentException.VerifyNotNull(root, "root");
      if (!root.Name.LocalName.Equals(this.GetType().Name))
        throw new DeserializationException("error deserizliaing, expecting '" + this.GetType().Name + "', got '" + root.Name.LocalName + "'");
      // Set while the nested tables load, so their registration skips the column handlers and the
      // table events.
      IsInitializing = true;
      XElement tablesElement = root.Element("Transformation.Tables");
      if (tablesElement != null)
      {
        _tables.Load(tablesElement);
      }
      IsInitializing = false;
    }

    public static TableTransformation Create(XElement root, Table table)
    {
      PrismNullArgumentException.VerifyNotNull(root, "root");
      PrismNullArgumentException.VerifyNotNull(table, "table");
      TableTransformation result = null;
      // Element names are compared exactly and case-sensitively against the concrete class names.
      if (root.Name.LocalName.Equals(typeof(TableSqlTransformation).Name))
        result = new TableSqlTransformation();
      else if (root.Name.LocalName.Equals(typeof(UnionTransformation).Name))
        result = new UnionTransformation();
      else if (root.Name.LocalName.Equals(typeof(JoinTransformation).Name))
        result = new JoinTransformation();
      else if (root.Name.LocalName.Equals(typeof(IntersectTransformation).Name))
        result = new IntersectTransformation();
      else if (root.Name.LocalName.Equals(typeof(XorTransformation).Name))
        result = new XorTransformation();
      // The table points at the new transformation before Load reads its nested tables.
      table.Transformation = result;
      result.Load(root);
      return result;
    }
    #endregion

  }
}
