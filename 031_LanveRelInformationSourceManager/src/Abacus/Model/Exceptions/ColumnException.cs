using System;

namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
  /// <summary>
  /// exception is thrown when a generic column error is encountered.
  /// </summary>
  public class ColumnException : Exception
  {
    /// <summary>
    /// Creates an instance of ColumnException.
    /// </summary>
    /// <param name="c">Column object.</param>
    /// <param name="message">Message describing the exception.</param>
    public ColumnException(Column c, string message) : base(message)
    {
      // May be null when only a column name was known.
      Column = c;
    }

    /// <summary>
    /// Creates an instance of ColumnException.
    /// </summary>
    /// <param name="c">Column object.</param>
    public ColumnException(Column c) : this(c, "column error")
    {
    }

    /// <summary>
    /// Gets underlying column onject.
    /// </summary>
    public Column Column { get; private set; }
  }
}
