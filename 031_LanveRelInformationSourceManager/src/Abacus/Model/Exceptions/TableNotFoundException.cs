using System;

namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
  /// <summary>
  /// exception is thrown when a table can't be found.
  /// </summary>
  public class TableNotFoundException : TableException
  {
    #region Ctor

    public TableNotFoundException(Table t, string message)
      : base(t, message)
    {
    }

    /// <summary>
    /// Used when no table object exists, so Table is null.
    /// </summary>
    public TableNotFoundException(String tablename)
      : this((Table)null, "table not found: " + tablename)
    {
    }

    /// <summary>
    /// Reads t.Name, so t must not be null here.
    /// </summary>
    public TableNotFoundException(Table t) : this(t, "table not found: " + t.Name)
    {
    }

    #endregion // Ctor
  }
}
