using System;

namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
  /// <summary>
  /// Base exception class that's thrown when somthing goes wrong with a table.
  /// </summary>
  public class TableException : Exception
  {
    /// <summary>
    /// Create an instance of TableException.
    /// </summary>
    /// <param name="t">Table.</param>
    /// <param name="message">Message describing the error.</param>
    public TableException(Table t, string message) : base(message)
    {
      // May be null when only a table name was known.
      Table = t;
    }

    /// <summary>
    /// Create an instance of TableException.
    /// </summary>
    /// <param name="t">Table.</param>
    public TableException(Table t) : this(t, "table error")
    {
    }

    /// <summary>
    /// Gets underlying table.
    /// </summary>
    public Table Table { get; private set; }
  }
}
