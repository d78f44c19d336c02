namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
  /// <summary>
  /// exception is thrown when a new table is being added but it already exists.
  /// </summary>
  public class TableAlreadyExistsException : TableException
  {
    /// <summary>
    /// Creates an instance of TableAlreadyExistsException.
    /// </summary>
    /// <param name="t">Table.</param>
    /// <param name="message">Message describing the error.</param>
    public TableAlreadyExistsException(Table t, string message)
      : base(t, message)
    {
    }
    /// <summary>
    /// Creates an instance of TableAlreadyExistsException.
    /// </summary>
    /// <param name="t">Table.</param>
    public TableAlreadyExistsException(Table t)
      : this(t, "table already exists: " + t.Name)
    {
    }
    /// <summary>
    /// Creates an instance of TableAlreadyExistsException.
    /// </summary>
    /// <param name="t">ViewTable.</param>
    /// <param name="message">Message describing the error.</param>
    public TableAlreadyExistsException(ViewTable t, string message)
      : this(t.Table, message)
    {
    }
    /// <summary>
    /// Creates an instance of TableAlreadyExistsException.
    /// </summary>
    /// <param name="t">ViewTable.</param>
    public TableAlreadyExistsException(ViewTable t)
      : this(t.Table)
    {
    }
  }
}
