namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
  /// <summary>
  /// exception is thrown when a new Dimension is being added but it already exists.
  /// </summary>
  public class DimensionAlreadyExistsException : DimensionException
  {
    /// <summary>
    /// Creates an instance of DimensionAlreadyExistsException.
    /// </summary>
    /// <param name="d">Dimension object.</param>
    /// <param name="message">message describing the exception.</param>
    public DimensionAlreadyExistsException(Dimension d, string message)
      : base(d, message)
    {
    }
    /// <summary>
    /// Creates an instance of DimensionAlreadyExistsException.
    /// </summary>
    /// <param name="d">Dimension object.</param>
    public DimensionAlreadyExistsException(Dimension d)
      : this(d, "dimension already exists: " + d.Name)
    {
    }
  }
}
