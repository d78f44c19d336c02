/*
 * Keeps derived SetTransformationColumn entries on the transformation's own table in step with the
 * columns of its nested tables. Column notifications arrive through the overridden Handle methods.
 * Each one does nothing while IsInitializing is set, then calls the base so the cloud is marked
 * dirty, then adds the nested column to a matching derived column, creates a new one, or detaches
 * it. Derived columns are found either by a contained source column or by name plus data type.
 * XorTransformation and IntersectTransformation only construct the base with no table.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.InformationSourceManager.Abacus.Model.Transformations
{
  /// <summary>
  /// Additioanl api for all types of set thransform
  /// </summary>
  public abstract class SetTransformation : TableTransformation
  {
    protected SetTransformation(Table table)
      : base(table)
    {
    }

    #region DerivedColumn helpers
    /// <summary>
    /// Removes only the derived column from the owning table; the nested columns it referenced are
    /// left as they are.
    /// </summary>
    internal void HandleDerivedColumnCleared(Column derivedColumn)
    {
      Table.Columns.Remove(derivedColumn);
    }

    /// <summary>
    /// Detaches a nested column from whichever derived column lists it as a source, and does
    /// nothing when none does.
    /// </summary>
    private void RemoveFromDerivedColumn(Column nestedColumn)
    {
      SetTransformationColumn column = GetDerivedColumn(nestedColumn);
      if (column == null)
        return;
      column.RemoveColumn(nestedColumn);
    }
    /// <summary>
    /// Hidden columns and columns already covered by a derived column are skipped, so a repeated
    /// notification does not create a second derived column.
    /// </summary>
    private void AddDerivedColumn(Column nestedColumn)
    {
      if (!nestedColumn.IsVisible)
        return;
      if ( GetDerivedColumn(nestedColumn) != null)
        return;
      
      // The derived column's name comes from MetadataNames.GetValidColumnName, given the table's
      // existing columns, the nested column's name and its table's name.
      SetTransformationColumn column = new SetTransformationColumn(this.Table, nestedColumn, MetadataNames.GetValidColumnName(Table.Columns, nestedColumn.Name, nestedColumn.Table.Name));
      Table.Columns.Add(column);
    }
    private void ReEvaluateDerivedColumns()
    {
    }
    /// <summary>
    /// A visibility change becomes either adding a derived column or detaching from one.
    /// </summary>
    protected internal override void HandleColumnIsVisibleChanged(Column column)
    {
      if (IsInitializing)
        return;
      base.HandleColumnIsVisibleChanged(column);
      if (column.IsVisible)
        AddDerivedColumn(column);
      else
        RemoveFromDerivedColumn(column);
    }
    protected internal override void HandleColumnAdded(Column column)
    {
      if (IsInitializing)
        return;
      base.HandleColumnAdded(column);
      // For example, a nested column Amount of type Money joins an existing derived Amount only if
      // that column is also Money; otherwise AddDerivedColumn runs, which still requires the
      // column to be visible.
      SetTransformationColumn derivedColumn = GetDerivedColumn(column.Name, column.DataType);
      if (derivedColumn != null)
        derivedColumn.AddColumn(column);
      else
        AddDerivedColumn(column);
    }

    protected internal override void HandleColumnRemoved(Column column)
    {
      if (IsInitializing)
        return;
      base.HandleColumnRemoved(column);
      RemoveFromDerivedColumn(column);
    }
    #endregion

    #region Get derived column
    public SetTransformationColumn GetDerivedColumn(Column sourceColumn)
    {
      // Scans the table's derived columns in order, and the first whose SourceColumns contains the
      // column wins.
      return Table.Columns.OfType<SetTransformationColumn>().FirstOrDefault(c => c.SourceColumns.Contains(sourceColumn));
    }

    public SetTransformationColumn GetDerivedColumn(string name, System.Data.SqlDbType dataType)
    {
      SetTransformationColumn c = Table.Columns[name] as SetTransformationColumn;
      // A name match with a different data type counts as no match, so callers fall back to
      // creating a new column.
      if ((c != null) && (c.DataType != dataType))
        c = null;
      return c;
    }
    #endregion
  }

  public class XorTransformation : SetTransformation
  {
    public XorTransformation()
      : base(null)
    {
    }
  }

  public class IntersectTransformation : SetTransformation
  {
    public IntersectTransformation()
      : base(null)
    {
    }
  }
}
