using System;
using System.Data;

namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
  /// <summary>
  /// Exception is thrown when an unexpected type is encountered.
  /// </summary>
  public class ColumnTypeException : ColumnException
  {
    /// <summary>
    /// Creates an instance of ColumnTypeException.
    /// </summary>
    /// <param name="c">Column object.</param>
    /// <param name="dataType">Datatype.</param>
    public ColumnTypeException(Column c, SqlDbType dataType)
      : base(c, "unexpected type: " + dataType)
    {
    }

    /// <summary>
    /// Creates an instance of ColumnTypeException.
    /// </summary>
    /// <param name="columnname">Column name.</param>
    /// <param name="dataType">Datatype.</param>
    public ColumnTypeException(string columnname, SqlDbType dataType)
      : base((Column)null, "unexpected type: " + dataType)
    {
    }
  }
}
