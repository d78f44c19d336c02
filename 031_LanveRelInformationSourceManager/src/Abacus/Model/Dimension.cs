/*
 * Models a dimension that is bound to one view column. It holds the dimension's name, type,
 * visibility and UTC timestamps, plus nested dimensions and measures that are created when first
 * asked for. It reads and writes this state as XML. A rename first looks up the new name in the
 * owning view and refuses it if another entry already uses it. A visibility change is pushed down
 * to every nested dimension. GetDead builds a throwaway model chain so a dimension can exist with
 * nothing but a name.
 */
using System;
using System.Collections.Generic;
using System.Xml.Linq;
using LanveRel.InformationSourceManager.Abacus.Model.Exceptions;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
  public class Dimension : BindableObject
  {
    #region Fields

    private ViewColumn _column;
    private string _name;
    private DimensionType _type;
    private Dimensions _nestedDimensions;
    private DateTime _creationTime;
    private DateTime _lastupdatedTime;
    private Measures _measures;

    #endregion // Fields

    #region Ctor

    /// <summary>
    /// Chains to the single-column constructor, then sets type and name directly, so this first
    /// name never goes through the duplicate check in the Name setter. Measures are set up only
    /// after type and name are in place.
    /// </summary>
    internal Dimension(ViewColumn column, DimensionType type, string name)
      : this(column)
    {
      _type = type;
      _name = name;
      DimensionFactory.CreateMeasures(this);
    }

    /// <summary>
    /// Leaves name and type at their defaults. LoadXml is the member here that fills them in later.
    /// </summary>
    internal Dimension(ViewColumn column)
      : base(column)
    {
      _column = column;
    }

    #endregion // Ctor

    #region Properties

    public IEnumerable<Column> UnderlyingColumns
    {
      get
      {
        // Returns a new list on each call: the component columns of a merged column, or else a
        // one-item list holding the plain column.
        List<Column> result = new List<Column>();
        if (IsMerged)
        {
          result.AddRange((Column.Column as MergedColumn).Columns);
        }
        else
        {
          result.Add(Column.Column);
        }
        return result;
      }
    }

    public Measures Measures
    {
      get{
        // Created on first access, so the property never returns null.
        if(_measures==null)
        {
          _measures = new Measures();
        }
        return _measures;
      }
    }

    public DateTime CreationTime
    {
      get
      {
        return _creationTime;
      }
    }

    public DateTime LastUpdatedTime
    {
      get { return _lastupdatedTime; }
    }

    public bool IsCustomExpression
    {
      get { return _column.Column.Type == ColumnType.Custom; }
    }

     public bool IsCustom
    {
      get { return _column.Column.Type == ColumnType.Custom; }
    }

    public virtual string Name
    {
      get
      {
        return _name;
      }
      set
      {
        PrismNullArgumentException.VerifyNotNull(value, "Name");

        // The comparison ignores case, so renaming "Sales" to "sales" skips the view lookup. The
        // name, timestamp and change notification are updated even when the name is unchanged.
        if (!value.Equals(_name, StringComparison.OrdinalIgnoreCase))
        {
          object other = Column.View.GetViewMetadata(value);
          // A match that is this same dimension is allowed. Any other object registered under the
          // new name causes the rename to be rejected.
          if ((other != null) && (other != this))
          {
            throw new DimensionAlreadyExistsException(this, "new name already exists: " + value);
          }
        }

        _name = value;
        _lastupdatedTime = DateTime.Now.ToUniversalTime();
        RaisePropertyChanged("Name");
      }
    }

    public bool IsMerged
    {
      get { return (Column.Column is MergedColumn); }
    }

    public bool IsNumeric
    {
      get { return _type == DimensionType.Numeric; }
    }

    public bool IsDateTime
    {
      get { return ColumnTools.IsDateTime(Type); }
    }

    public DimensionType Type
    {
      get { return _type; }
    }

    public ViewColumn Column
    {
      get { return _column; }
    }

    private bool _visible = true;
    public bool Visible
    {
      get
      {
        return _visible;
      }
      set
      {
        _visible = value;
        _lastupdatedTime = DateTime.Now.ToUniversalTime();
        if (_nestedDimensions != null)
        {
          // Each nested dimension's own setter runs, so the change reaches every level and stamps
          // each dimension's update time.
          _nestedDimensions.ForEach(d => d.Visible = value);
        }

        RaisePropertyChanged("Visible");
      }
    }

    #endregion // Properties

    #region Public Access

    public Dimensions NestedDimensions
    {
      get
      {
        // Created on first access. GetXml checks the backing field, so reading this getter alone
        // adds no empty element.
        if (_nestedDimensions == null)
        {
          _nestedDimensions = new Dimensions();
        }

        return _nestedDimensions;
      }
    }
    #endregion // Public Access

    #region Xml Serialization

    internal virtual void LoadXml(XElement root)
    {
      _name = root.GetAttString("Name");
      _type = root.GetAttEnum<DimensionType>("Type");
      _visible = root.GetAttBool("Visible");
      _creationTime = root.GetAttDateTime("CreationTime");
      _lastupdatedTime = root.GetAttDateTime("LastUpdatedTime");

      XElement nestedDimensionsElem = root.Element("Dimension.NestedDimensions");
      if (nestedDimensionsElem != null)
      {
        // Expects a "Dimensions" wrapper inside the property element. Every child of that wrapper
        // is built against this dimension's own column.
        nestedDimensionsElem = nestedDimensionsElem.Element("Dimensions");
        foreach (var dimRoot in nestedDimensionsElem.Elements())
        {
          NestedDimensions.Add(DimensionFactory.Create(dimRoot, Column));
        }
      }

      // Measures are set up before any saved measures are applied to them.
      DimensionFactory.CreateMeasures(this);
      {
        XElement measuresElem = root.Element("Dimension.Measures");
        if (measuresElem != null)
        {
          Measures.SetXml(measuresElem);
        }
      }
    }


    public virtual XElement GetXml(bool includeCloudInfo)
    {
      // Uses the runtime type name, so a subclass writes its own element name.
      XElement root = new XElement(this.GetType().Name);
      root.SetAtt("Name", Name);
      root.SetAtt("Type", Type);
      root.SetAtt("Visible", Visible);
      root.SetAtt("CreationTime", _creationTime);
      root.SetAtt("LastUpdatedTime", _lastupdatedTime);
      
      // The table and column names are written only on request. Nested dimensions always pass
      // false.
      if (includeCloudInfo)
      {
        root.SetAtt("Table", Column.Column.Table.Name);
        root.SetAtt("Column", Column.Column.Name);
      }

      if ((_nestedDimensions != null) && (_nestedDimensions.Count > 0))
      {
        root.Add(new XElement("Dimension.NestedDimensions", NestedDimensions.GetXml(false)));
      }

      // Measures are written only when their XML has content.
      XElement measures = Measures.GetXml(false);
      if (!measures.IsEmpty)
      {
        root.Add(new XElement("Dimension.Measures", measures));
      }
      return root;
    }
    #endregion // Xml Serialization

    public override string ToString()
    {
      return _name;
    }

    #region Static Methods

    /// <summary>
    /// Rejects a null or empty name. It then builds a new Cloud, a table named "deadTable", a base
    /// column and a View just to host a Text dimension that carries this name.
    /// </summary>
    public static Dimension GetDead(string name)
    {
      PrismNullArgumentException.VerifyNotNullOrEmpty(name, "name");

      Cloud c = new Cloud();
      Table t = new Table(c, "deadTable");
      Column col = new Column(t, ColumnType.Base, name);
      View v = new View(c);
      return new Dimension(new ViewColumn(new ViewTable(v, t), col), DimensionType.Text, name);
    }

    #endregion // Static Methods
  }
}
