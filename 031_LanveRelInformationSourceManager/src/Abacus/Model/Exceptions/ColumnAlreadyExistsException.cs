using System;

namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
  /// <summary>
  /// Exception is thrown when a new column is being added but it already exists.
  /// </summary>
  public class ColumnAlreadyExistsException : ColumnException
  {
    /// <summary>
    /// Creates an instance of ColumnAlreadyExistsException.
    /// </summary>
    /// <param name="c">Column object.</param>
    /// <param name="message">Text describing the exception..</param>
    public ColumnAlreadyExistsException(Column c, string message)
      : base(c, message)
    {
    }
    /// <summary>
    /// Creates an instance of ColumnAlreadyExistsException.
    /// </summary>
    /// <param name="c">Column object.</param>
    public ColumnAlreadyExistsException(Column c)
      : this(c, "column already exists: " + c.Name)
    {
    }
    /// <summary>
    /// Creates an instance of ColumnAlreadyExistsException.
    /// </summary>
    /// <param name="c">ViewColumn to create the exception for.</param>
    /// <param name="message">Text describing the exception..</param>
    public ColumnAlreadyExistsException(ViewColumn c, string message)
      : base(c.Column, message)
    {
    }
    /// <summary>
    /// Creates an instance of ColumnAlreadyExistsException.
    /// </summary>
    /// <param name="c">ViewColumn to create the exception for.</param>
    public ColumnAlreadyExistsException(ViewColumn c)
      : this(c.Column)
    {
    }
  }
}
