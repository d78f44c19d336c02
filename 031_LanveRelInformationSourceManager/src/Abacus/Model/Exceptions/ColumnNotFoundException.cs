using System;

namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
  /// <summary>
  /// exception is thrown when an operation tries to find a column that doesn't exists on the cloud.
  /// </summary>
  public class ColumnNotFoundException : ColumnException
  {
    #region Ctor

    /// <summary>
    /// Passing a null column leaves Column null; the message must then name it.
    /// </summary>
    public ColumnNotFoundException(Column c, string message) : base(c, message)
    {
    }

    /// <summary>
    /// Used when no column object exists, so Column is null.
    /// </summary>
    public ColumnNotFoundException(String columnname)
      : this((Column)null, "column not found: " + columnname)
    {
    }

    /// <summary>
    /// Reads c.Name, so c must not be null here.
    /// </summary>
    public ColumnNotFoundException(Column c) : this(c, "column not found: " + c.Name)
    {
    }

    #endregion // Ctor
  }
}
