/*
 * Describes a dimension table: a name, a role and the columns it is defined over, kept in two
 * lazily created collections, Columns and VirtualColumns. A table is built either from a single
 * column or from XML. GetXml writes the name, the role and a flat column list, and Load reads that
 * shape back. Update copies another table by passing its GetXml output straight into Load. The
 * nested Events and Exceptions namespaces hold small argument and exception types that carry
 * tables, views, columns and join relations.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Linq;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using RenneTia.Shared.VirtualMergedColumns;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class DimensionTable : BindableObject
  {
    #region Members

    private string _name;
    /// <summary>
    /// Also passed to the base class; Load resolves merged and linked columns through this Cloud.
    /// </summary>
    private Cloud _cloud;
    private Columns _columns;
    private Columns _virtualcolumns;
    private DimensionTableRole _role;

    #endregion

    #region Constructors

    /// <summary>
    /// The role comes from the caller and is not derived here; GetRole computes the usual one from
    /// the column. If the column is merged, its name is kept so that GetXml can write it.
    /// </summary>
    internal DimensionTable(Cloud cloud, Column column, string name, DimensionTableRole role)
      : base(cloud)
    {
      _cloud = cloud;
      _name = name;
      _role = role;

      Columns.Add(column);

      if (column is MergedColumn)
      {
        MergedColumnName = column.Name;
      }
    }

    /// <summary>
    /// _cloud is assigned before Load runs because Load looks up columns through Cloud.
    /// </summary>
    internal DimensionTable(Cloud cloud, XElement root)
      : base(cloud)
    {
      _cloud = cloud;
      Load(root);
    }

    #endregion

    #region Properties

    public bool IsInitializing
    {
      get;
      internal set;
    }

    public Cloud Cloud
    {
      get { return _cloud; }
    }

    public DimensionTableRole Role
    {
      get { return _role; }
    }

    public string Name
    {
      get { return _name; }
    }

    /// <summary>
    /// Set by the first constructor when its column is merged, and by Load from the columns
    /// element; Load sets it to null when the attribute is missing.
    /// </summary>
    public string MergedColumnName
    {
      get;
      private set;
    }

    /// <summary>
    /// Holds the columns whose XML carries a virtual merge indication. Duplicate names are allowed,
    /// as they are in Columns.
    /// </summary>
    internal Columns VirtualColumns
    {
      get
      {
        if (_virtualcolumns == null)
        {
          _virtualcolumns = new Columns();
          _virtualcolumns.AllowDuplicateName = true;
        }

        return _virtualcolumns;
      }
    }
    /// <summary>
    /// For a table with the MergedColumns role this holds the one MergedColumn. Otherwise it holds
    /// the columns loaded from linked XML.
    /// </summary>
    internal Columns Columns
    {
      get
      {
        if (_columns == null)
        {
          _columns = new Columns();
          _columns.AllowDuplicateName = true;
        }

        return _columns;
      }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Builds the role by combining flags. A merged column that is text and not descriptive gets
    /// MergedColumns | StringIndexing. A numeric plain column gets None, and so does null.
    /// </summary>
    public static DimensionTableRole GetRole(Column c)
    {
      DimensionTableRole role = DimensionTableRole.None;

      if (c == null)
      {
        return role;
      }

      if (c is MergedColumn)
      {
        role |= DimensionTableRole.MergedColumns;
      }

      if (c.IsText && c.IsDescriptive == false)
      {
        role |= DimensionTableRole.StringIndexing;
      }

      return role;
    }

    /// <summary>
    /// Replaces this table's name, role and columns by serializing dtable and loading the result,
    /// so the columns resolve through this table's Cloud.
    /// </summary>
    public virtual void Update(DimensionTable dtable, bool updateServerSideOnly)
    {
      PrismNullArgumentException.VerifyNotNull(dtable, "dtable");
      Load(dtable.GetXml());
    }

    /// <summary>
    /// Checks direct membership in either collection first, then checks the member columns of every
    /// MergedColumn in Columns, so a column that is only part of a merge still counts.
    /// </summary>
    public bool IsDefinedWith(Column column)
    {
      if (Columns.Contains(column) || VirtualColumns.Contains(column))
      {
        return true;
      }

      return Columns.OfType<MergedColumn>().SelectMany(
        mc => mc.Columns).Any(c => c == column);
    }

    public XElement GetXml()
    {
      XElement root = new XElement(GetType().Name);
      root.SetAtt("Name", _name);
      root.SetAtt("Role", (Enum)Role);

      XElement columns = new XElement("DimensionTable.Columns");
      // A separate collection is built so that serializing never changes Columns. Allowing
      // duplicate names keeps member columns and virtual columns that share a name.
      Columns columnsCollection = new Columns();
      columnsCollection.AllowDuplicateName = true;

      if (!string.IsNullOrEmpty(this.MergedColumnName))
      {
        columns.SetAtt("MergedColumnName", MergedColumnName);
      }

      // When there are no columns, the DimensionTable.Columns element is left out. Load then stops
      // after reading the name and the role.
      if (Columns.Count > 0)
      {
        // Only the first column is written. A merged one is expanded into its members. For
        // example, Columns = [M merged from A, B] with virtual V is written as A, B, V plus
        // MergedColumnName M.
        MergedColumn mergedColumn = Columns.FirstOrDefault() as MergedColumn;
        if (mergedColumn != null)
        {
          columnsCollection.AddRange(mergedColumn.Columns);
        }
        else
        {
          columnsCollection.Add(Columns.First());
        }

        columnsCollection.AddRange(VirtualColumns);

        columns.Add(columnsCollection.GetLinkedXml(true, true));
        root.Add(columns);
      }

      return root;
    }

    /// <summary>
    /// Clears any existing collections first, so loading again replaces the columns instead of
    /// adding to them.
    /// </summary>
    public virtual void Load(XElement root)
    {
      PrismNullArgumentException.VerifyNotNull(root, "root");

      if (_columns != null)
      {
        _columns.Clear();
      }

      if (_virtualcolumns != null)
      {
        _virtualcolumns.Clear();
      }

      root = root.Get(this, false);

      _name = root.GetAttString("Name");
      _role = root.GetAttEnum<DimensionTableRole>("Role");

      XElement columns = root.Element("DimensionTable.Columns");
      if (columns == null)
      {
        return;
      }

      // Passing null as the default makes a missing attribute give null.
      MergedColumnName = columns.GetAttString("MergedColumnName", null);

      // For merged tables, the member columns written by GetXml are not rebuilt. The merged column
      // is looked up by name in Cloud.MergedColumns.
      if ((_role & DimensionTableRole.MergedColumns) != DimensionTableRole.None)
      {
        Columns.Add((Column) this.Cloud.MergedColumns[columns.GetAttString("MergedColumnName")]);
      }
      else
      {
        // This filter and the one used for VirtualColumns split the same element: entries with a
        // virtual merge indication go only to VirtualColumns, and all other entries go to Columns.
        Columns.LoadFromLinkedXml(columns, this.Cloud, lmnt => !VirtualIndicationsGenerator.HasVirtualMergeIndication(lmnt));
      }

      VirtualColumns.LoadFromLinkedXml(columns, this.Cloud, lmnt => VirtualIndicationsGenerator.HasVirtualMergeIndication(lmnt));
    }

    private void HandleMergedColumnsCleared()
    {
    }

    #endregion

    #region Connections

    private void Columns_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
    }
    #endregion
  }

  namespace Events
  {
    public class MergedColumnEventArgs : EventArgs
    {
      internal MergedColumnEventArgs(MergedColumn mc, Column c)
      {
        Column = c;
        MergedColumn = mc;
      }

      public Column Column
      {
        get;
        private set;
      }

      public MergedColumn MergedColumn
      {
        get;
        private set;
      }
    }

    public class JoinRelationsArgs : EventArgs
    {
      internal JoinRelationsArgs(IEnumerable<LanveRel.InformationSourceManager.Abacus.Model.Transformations.JoinTransformationRelation> relations)
      {
        Relations = relations;
      }

      public IEnumerable<LanveRel.InformationSourceManager.Abacus.Model.Transformations.JoinTransformationRelation> Relations
      {
        get;
        private set;
      }
    }

    public class TablesEventArgs : EventArgs
    {
      internal TablesEventArgs(IEnumerable<Table> tables)
      {
        Tables = tables;
      }

      public IEnumerable<Table> Tables
      {
        get;
        private set;
      }
    }

    public class DimensionTableEventArgs : EventArgs
    {
      internal DimensionTableEventArgs(DimensionTable dt)
      {
        DimensionTable = dt;
      }

      public DimensionTable DimensionTable
      {
        get;
        private set;
      }
    }

    /// <summary>
    /// Carries a set of columns along with the table that the base class holds.
    /// </summary>
    public class DimensionTableColumnsEventArgs : DimensionTableEventArgs
    {

      internal DimensionTableColumnsEventArgs(DimensionTable dt, Columns columns)
        : base(dt)
      {
        Columns = columns;
      }

      public Columns Columns
      {
        get;
        private set;
      }

    }

    public class ViewEventArgs : EventArgs
    {
      internal ViewEventArgs(View v)
      {
        View = v;
      }

      public View View
      {
        get;
        private set;
      }
    }

  }

  namespace Exceptions
  {
    public class ViewException : Exception
    {
      public ViewException(View v, string message)
        : base(message)
      {
        View = v;
      }

      /// <summary>
      /// Uses a fixed default message.
      /// </summary>
      public ViewException(View d)
        : this(d, "View error")
      {
      }

      public View View
      {
        get;
        private set;
      }
    }

    public class ViewAlreadyExistsException : ViewException
    {

      public ViewAlreadyExistsException(View v, string message)
        : base(v, message)
      {
      }

      /// <summary>
      /// Builds the message from v.Name, so v has to be non-null here.
      /// </summary>
      public ViewAlreadyExistsException(View v)

        : this(v, string.Concat("View already exists: ", v.Name))
      {
      }
    }

    public class DimensionTableAlreadyExistsException : Exception
    {
      /// <summary>
      /// Adds the table name in parentheses. With the default message and a table named X, the text
      /// is "table already exists  (X)".
      /// </summary>
      public DimensionTableAlreadyExistsException(DimensionTable dt, string message)
        : base(message + " (" + dt.Name + ")")
      {
      }

      public DimensionTableAlreadyExistsException(DimensionTable dt)

        : this(dt, "table already exists ")
      {
      }
    }

  }
}
