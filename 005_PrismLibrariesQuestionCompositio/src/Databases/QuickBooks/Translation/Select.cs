/*
 * Models one SQL SELECT statement as a tree of elements and renders it to text. Callers set flags
 * and clauses through the properties, and StringValue then emits the clauses in this order:
 * DISTINCT, TOP/PERCENT, columns, INTO, FROM, WHERE, GROUP BY, WITH CUBE, HAVING, ORDER BY. Each
 * clause is emitted only when it is set, and for WHERE, HAVING, FROM and the column lists, only
 * when its Validation reports valid. Column lists go through the recursive ColumnBuilder. Clone
 * builds an independent copy from fresh child clones. ReferencesClone does the same but threads a
 * shared reference list and index through every child.
 */
using System;
using System.Text;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Prism.Runtime.Common;


namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks.Translation
{
	public class Select : Element , ISelect, ISerialize
  {
    #region Constructor
    /// <summary>
    /// Starts with every flag false, no WHERE clause and three empty collections, so Validation
    /// fails until columns or SelectAll and a FROM source are supplied.
    /// </summary>
    internal Select(string name)
    {
      this.distinct = false;
      this.ascending = false;
      this.usePercentInTop = false;
      this.useWithCube = false;
      this.whereClause = null;
      this.columns = new ElementCollection();
      this.orderBy = new ElementCollection();
      this.groupBy = new ElementCollection();
      this.Type = "Select";
      this.Name = name;

      // Kept in a separate list and not read by StringValue, where the ORDER BY direction comes
      // only from AscendingOrder.
      this.OrderByDirections = new List<OrderByDirection>();
    }
    #endregion

    // order by directions
    public List<OrderByDirection> OrderByDirections { get; set; }

    #region Properties
    public long Offset
    {
      get { return this.offset; }
      set
      {
        this.offset = value;
      }
    }

    public bool UseOffset
    {
      get { return this.useOffset; }
      set
      {
        this.useOffset = value;
      }
    }


    public bool AscendingOrder
    {
      get
      {
        return this.ascending;
      }
      set
      {
        this.ascending = value;
      }
    }

    public bool Distinct
    {
      get { return this.distinct; }
      set
      {
        this.distinct = value;
      }
    }

    public bool UseTop
    {
      get
      {
        return this.useTop;
      }
      set
      {
        this.useTop = value;
      }
    }

    public bool UseInTo
    {
      get
      {
        return this.useInto;
      }
      set
      {
        this.useInto = value;
      }
    }

    public bool UseWithCube
    {
      get
      {
        return this.useWithCube;
      }

      set
      {
        this.useWithCube = value;
      }
    }

    public bool UsePercentInTop
    {
      get
      {
        return this.usePercentInTop;
      }
      set
      {
        // Order of assignment matters: UseTop must already be true before this is set to true,
        // otherwise the setter throws. Setting it to false is always allowed.
        if (!this.UseTop && value)
        {
          throw new System.ArgumentException("Cant use Percent if not using Top");
        }

        this.usePercentInTop = value;
      }

    }

    public bool SelectAll
    {
      get
      {
        // Any non-empty column list permanently clears the stored flag on read. Setting SelectAll
        // to true and then adding columns therefore makes the SELECT list the columns and not "*".
        if (this.Columns.Count > 0)
        {
          this.selectAll = false;
        }

        return this.selectAll;
      }
      set
      {
        this.selectAll = value;
      }
    }

    public bool NoFromClause
    {
      get
      {
        return this.noFromClause;
      }
      set
      {
        this.noFromClause = value;
      }
    }

    public IElement WhereClause
    {
      get
      {
        return this.whereClause;
      }
      set
      {
        this.whereClause = value;
      }
    }

    public IElement SructedTableName
    {
      get
      {
        return this.structedTableName;
      }
      set
      {
        this.structedTableName = value;
      }
    }

    public IElement InToClause
    {
      get
      {
        return this.inToClause;
      }
      set
      {
        this.inToClause = value;
      }
    }

    public IElement Having
    {
      get
      {
        return this.having;
      }

      set
      {
        this.having = value;
      }
    }

    public ElementCollection Columns
    {
      get
      {
        return this.columns;
      }
      set
      {
        // Assigning null columns means "SELECT *" and stores an empty collection. A non-null
        // collection leaves SelectAll as it was.
        if (value == null)
        {
          // Goes through the property, so the flag is stored before the empty collection replaces
          // the null.
          this.SelectAll = true;
          value = new ElementCollection();
        }

        this.columns = value;
      }
    }

    public ElementCollection OrderBy
    {
      get
      {
        return this.orderBy;
      }
      set
      {
        this.orderBy = value;
      }
    }

    public ElementCollection GroupBy
    {
      get
      {
        return this.groupBy;
      }
      set
      {
        this.groupBy = value;
      }
    }

    public long Top
    {
      get
      {
        return this.top;
      }
      set
      {
        this.top = value;
      }
    }

    public override ElementValidation Validation
    {
      get
      {
        // Invalid when there is nothing to select (neither "*" nor columns), or when a FROM clause
        // is expected but no table element was set. The result is written into the inherited
        // validation object and returned.
        if ((!this.SelectAll && this.Columns.Count == 0) || (!this.NoFromClause && this.SructedTableName == null))
        {
          validation.Valid = false;
        }
        else
        {
          validation.Valid = true;
        }
        return validation;
      }
      set
      {
        base.Validation = value;
      }
    }
    #endregion

    #region Methods
    public override string StringValue()
    {
      int referenceCount = this.References.Count;
      StringBuilder builder = new StringBuilder();

      builder.Append("SELECT ");
      if (Distinct)
      {
        builder.Append("DISTINCT ");
      }

      if (UseTop)
      {
        builder.Append("TOP " + this.Top + " ");
      }

      // PERCENT is only appended alongside TOP. The setter already prevents usePercentInTop from
      // being true while UseTop is false.
      if (UseTop && this.usePercentInTop)
      {
        builder.Append(" PERCENT ");
      }

      // SelectAll wins over the column list. Its getter returns false whenever Columns is
      // non-empty, so "*" appears only for an empty list.
      if (SelectAll)
      {
        builder.Append("* ");
      }
      else if (this.Columns.Count != 0)
      {
        ColumnBuilder(builder, this.Columns, "", 0);
      }
      else
      {
        // An empty list without SelectAll still renders, with the literal NO_COLUMNS marker in
        // place of the list, and Validation reports such a statement as invalid.
        builder.Append("NO_COLUMNS");
      }

      if (this.useInto && this.InToClause != null)
      {
        builder.Append(" INTO " + this.InToClause.StringValue());
      }

      // The FROM clause depends on the table element's own validity, not on NoFromClause. An
      // invalid or missing table silently drops the clause.
      if (this.structedTableName != null && this.structedTableName.Validation.Valid)
      {
        builder.Append(" FROM ");
        builder.Append(this.structedTableName.StringValue());
      }

      if (this.WhereClause != null && this.WhereClause.Validation.Valid)
      {
        builder.Append(" WHERE ");
        builder.Append(this.WhereClause.StringValue());
      }

      if (this.GroupBy.Count > 0)
      {
        builder.Append(" GROUP BY ");
        ColumnBuilder(builder, this.GroupBy, "", 0);
      }

      if (UseWithCube)
      {
        builder.Append(" WITH CUBE ");
      }

      if (this.Having != null && this.Having.Validation.Valid)
      {
        builder.Append(" HAVING ");
        builder.Append(this.Having.StringValue());
      }

      if (this.OrderBy.Count > 0)
      {
        builder.Append(" ORDER BY ");
        StringBuilder columnsBuilder = new StringBuilder();
        // One direction applies to every ORDER BY column. For example, OrderBy [x, y] with
        // AscendingOrder false renders " ORDER BY x DESC, y DESC".
        if (this.AscendingOrder)
        {
          ColumnBuilder(columnsBuilder, this.OrderBy, "ASC", 0);
        }
        else
        {
          ColumnBuilder(columnsBuilder, this.OrderBy, "DESC", 0);
        }
        builder.Append(columnsBuilder.ToString());
      }

      return builder.ToString();
    }

    /// <summary>
    /// Copies each column through its own Clone, then re-applies Type and UniqueName from the
    /// source. Name is re-applied only when the source name is non-null, so a null name never
    /// overwrites whatever Clone produced.
    /// </summary>
    public ElementCollection ColumnsClone()
    {
      SqlServerElementFactory fac = SqlServerElementFactory.getSqlServerElementFactory();

      ElementCollection clonedColumns = new ElementCollection();
      for (int i = 0; i < this.Columns.Count; ++i)
      {
        IElement cloned = null;

        if (this.Columns[i] is CalculatedColumn)
        {
          cloned = (ICalculatedColumn)this.Columns[i].Clone();
        }

        else
        {
          cloned = (IElement)this.Columns[i].Clone();
        }

        if (this.Columns[i].Name != null)
        {
          cloned.Name = this.Columns[i].Name;
        }

        cloned.Type = this.Columns[i].Type;
        cloned.UniqueName = this.Columns[i].UniqueName;
        clonedColumns.Add(cloned);
      }
      return clonedColumns;
    }

    public ElementCollection GroupByClone()
    {
      ElementCollection clonedColumns = new ElementCollection();
      for (int i = 0; i < this.GroupBy.Count; ++i)
      {
        IElement cloned = null;

        // CalculatedColumn entries are rebuilt from their Value and Name instead of being cloned.
        // TypesExplorer, UniqueName, Type and UseDeclaration are then copied across by hand.
        if (this.GroupBy[i] is CalculatedColumn)
        {
          cloned = new CalculatedColumn(((CalculatedColumn)this.GroupBy[i]).Value, ((CalculatedColumn)this.GroupBy[i]).Name);
          cloned.TypesExplorer = this.GroupBy[i].TypesExplorer;
          cloned.UniqueName = ((CalculatedColumn)this.GroupBy[i]).UniqueName;
          cloned.Type = ((CalculatedColumn)this.GroupBy[i]).Type;
          ((CalculatedColumn)cloned).UseDeclaration = ((CalculatedColumn)this.GroupBy[i]).UseDeclaration;
        }
        else
        {
          cloned = (IElement)this.GroupBy[i].Clone();
        }
        // Unlike ColumnsClone, Name is copied even when it is null.
        cloned.Name = this.GroupBy[i].Name;
        cloned.Type = this.GroupBy[i].Type;
        cloned.UniqueName = this.GroupBy[i].UniqueName;
        clonedColumns.Add(cloned);
      }
      return clonedColumns;
    }

    public ElementCollection OrderByClone()
    {
      ElementCollection clonedColumns = new ElementCollection();
      for (int i = 0; i < this.OrderBy.Count; ++i)
      {
        IElement cloned = null;

        // Same rebuild-by-hand approach as GroupByClone, applied to the ORDER BY entries.
        if (this.OrderBy[i] is CalculatedColumn)
        {
          cloned = new CalculatedColumn(((CalculatedColumn)this.OrderBy[i]).Value, ((CalculatedColumn)this.OrderBy[i]).Name);
          cloned.TypesExplorer = this.OrderBy[i].TypesExplorer;
          cloned.UniqueName = ((CalculatedColumn)this.OrderBy[i]).UniqueName;
          cloned.Type = ((CalculatedColumn)this.OrderBy[i]).Type;
          ((CalculatedColumn)cloned).UseDeclaration = ((CalculatedColumn)this.OrderBy[i]).UseDeclaration;
        }
        else
        {
          cloned = (IElement)this.OrderBy[i].Clone();
        }
        cloned.Name = this.OrderBy[i].Name;
        cloned.Type = this.OrderBy[i].Type;
        cloned.UniqueName = this.OrderBy[i].UniqueName;
        clonedColumns.Add(cloned);
      }
      return clonedColumns;
    }

    /// <summary>
    /// Renders columns[index..] recursively, one element per call, so the recursion depth equals
    /// the list length. Callers only invoke it on non-empty collections, because index 0 of an
    /// empty list would fail. Elements whose Validation is invalid are skipped, but recursion
    /// continues past them.
    /// </summary>
    private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix, int index)
    {
      // For the last element the suffix is always appended after a space, even when it is empty.
      // Other elements add " suffix" only when the suffix is non-empty.
      if ((columns.Count - index) == 1)
      {
        if (columns[index].Validation.Valid)
        {
          sb.Append(columns[index].StringValue() + " " + columnSuffix);
        }
        return sb;
      }
      else
      {
        if (columns[index].Validation.Valid)
        {
          sb.Append(columns[index].StringValue() + (columnSuffix.Length > 0 ? " " + columnSuffix : ""));
        }

        // A comma separator is written only when the helper accepts the list up to this index and
        // the following element is itself valid, so a skipped invalid successor leaves no dangling
        // comma before it.
        if (Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid)
        {
          sb.Append(", ");
        }

        ColumnBuilder(sb, columns, columnSuffix, index + 1);

        return sb;
      }
    }

    /// <summary>
    /// Produces a detached copy: child elements are cloned, while TypesExplorer and Tag are shared
    /// by reference.
    /// </summary>
    public override object Clone()
    {
      Select select = new Select(this.Name);

      select.TypesExplorer = this.TypesExplorer;
      select.Distinct = this.Distinct;
      select.SelectAll = this.SelectAll;
      select.AscendingOrder = this.AscendingOrder;
      select.Top = this.Top;
      // UseTop must be assigned before UsePercentInTop, because that setter throws when percent is
      // requested without top.
      select.UseTop = this.UseTop;
      select.Tag = this.Tag;
      select.UsePercentInTop = this.UsePercentInTop;
      if (this.InToClause != null) select.InToClause = (IElement)this.InToClause.Clone();
      Databases.Translation.Helpers.CopySelectOptions(this, select);

      if (this.SructedTableName != null)
      {
        select.SructedTableName = (IElement)this.SructedTableName.Clone();
      }

      if (this.Type != null && this.Type != "")
      {
        select.Type = this.Type;
      }

      // Only a valid WHERE clause is carried into the copy, and an invalid one is dropped. HAVING,
      // INTO and the table are cloned regardless of validity.
      if (this.WhereClause != null && this.WhereClause.Validation.Valid)
      {
        select.WhereClause = (IElement)this.WhereClause.Clone();
      }


      // Columns is assigned a non-null collection here, so the Columns setter leaves the SelectAll
      // value copied above untouched.
      select.Columns = ColumnsClone();
      select.GroupBy = GroupByClone();
      select.OrderBy = OrderByClone();
      if (this.Having != null)
      {
        select.Having = (IElement)this.Having.Clone();
      }

      return select;
    }

    /// <summary>
    /// Same copy as Clone, but every child is copied through ReferencesClone with the same
    /// referencesList and index, so shared references are resolved consistently across the whole
    /// tree. Unlike Clone, it also copies the References list and keeps the WHERE clause even when
    /// it is invalid.
    /// </summary>
    public override IElement ReferencesClone(System.Collections.ArrayList referencesList, Hashtable index)
    {
      Select select = new Select(this.Name);

      select.TypesExplorer = this.TypesExplorer;
      select.Distinct = this.Distinct;
      select.SelectAll = this.SelectAll;
      select.AscendingOrder = this.AscendingOrder;
      select.Top = this.Top;
      select.UseTop = this.UseTop;
      select.Tag = this.Tag;
      select.UsePercentInTop = this.UsePercentInTop;
      if (this.InToClause != null) select.InToClause = this.InToClause.ReferencesClone(referencesList, index);
      Databases.Translation.Helpers.CopySelectOptions(this, select);

      for (int i = 0; i < this.References.Count; i++)
      {
        select.References.Add(((IElement)this.References[i]).ReferencesClone(referencesList, index));
      }

      if (this.SructedTableName != null)
      {
        select.SructedTableName = this.SructedTableName.ReferencesClone(referencesList, index);
      }

      if (this.Type != null && this.Type != "")
      {
        select.Type = this.Type;
      }

      if (this.WhereClause != null)
      {
        select.WhereClause = this.WhereClause.ReferencesClone(referencesList, index);
      }

      // Children are added straight into the new select's collections, which its constructor left
      // empty.
      for (int i = 0; i < this.Columns.Count; ++i)
      {
        IElement cloned = null;
        if (this.Columns[i] is CalculatedColumn)
        {
          cloned = (ICalculatedColumn)this.Columns[i].ReferencesClone(referencesList, index);
        }

        else
        {
          cloned = this.Columns[i].ReferencesClone(referencesList, index);
        }

        if (this.Columns[i].Name != null)
        {
          cloned.Name = this.Columns[i].Name;
        }

        cloned.Type = this.Columns[i].Type;
        cloned.UniqueName = this.Columns[i].UniqueName;
        select.Columns.Add(cloned);
      }

      for (int i = 0; i < this.GroupBy.Count; ++i)
      {
        IElement cloned = null;

        if (this.GroupBy[i] is CalculatedColumn)
        {
          cloned = (ICalculatedColumn)this.GroupBy[i].ReferencesClone(referencesList, index);
        }
        else
        {
          cloned = this.GroupBy[i].ReferencesClone(referencesList, index);
        }
        cloned.Name = this.GroupBy[i].Name;
        cloned.Type = this.GroupBy[i].Type;
        cloned.UniqueName = this.GroupBy[i].UniqueName;
        select.GroupBy.Add(cloned);
      }

      for (int i = 0; i < this.OrderBy.Count; ++i)
      {
        IElement cloned = null;

        if (this.OrderBy[i] is CalculatedColumn)
        {
          cloned = ((ICalculatedColumn)this.OrderBy[i]).ReferencesClone(referencesList, index);
        }
        else
        {
          cloned = this.OrderBy[i].ReferencesClone(referencesList, index);
        }
        cloned.Name = this.OrderBy[i].Name;
        cloned.Type = this.OrderBy[i].Type;
        cloned.UniqueName = this.OrderBy[i].UniqueName;
        select.OrderBy.Add(cloned);
      }

      if (this.Having != null)
      {
        select.Having = this.Having.ReferencesClone(referencesList, index);
      }

      // When the original select is registered in the index, the new copy is appended to the
      // shared list so the caller can locate the clone of this node.
      if (index.Contains(this))
      {
        referencesList.Add(select);
      }

      return select;
    }

    public string Serialize()
    {
      return null;
    }

    void ISerialize.Serialize(StreamWriter writer)
    {
    }
    #endregion

    #region Fields
    private bool distinct;
    private bool selectAll;
    private bool useTop;
    private bool usePercentInTop;
    private bool ascending;
    private bool useInto;
    private long top;
    private long offset;
    private bool useOffset;
    private IElement whereClause;
    private ElementCollection columns;
    private ElementCollection orderBy;
    private ElementCollection groupBy;
    private IElement structedTableName;
    private IElement inToClause;
    private IElement having;
    private bool useWithCube;
    private bool noFromClause;
    #endregion

  }
}
