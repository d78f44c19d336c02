using System;

namespace LanveRel.InformationSourceManager.Abacus.Model.Exceptions
{
  /// <summary>
  /// Exception is thrown when a generic Dimension error is encountered.
  /// </summary>
  public class DimensionException : Exception
  {
    /// <summary>
    /// Creates an instance of DimensionException.
    /// </summary>
    /// <param name="d">Dimension object.</param>
    /// <param name="message">exception message.</param>
    public DimensionException(Dimension d, string message) : base(message)
    {
      // May be null; subclasses that build messages from d.Name need a non-null dimension.
      Dimension = d;
    }

    /// <summary>
    /// Creates an instance of DimensionException.
    /// </summary>
    /// <param name="d">Dimension object.</param>
    public DimensionException(Dimension d) : this(d, "Dimension error")
    {
    }

    /// <summary>
    /// Gets dimension object.
    /// </summary>
    public Dimension Dimension { get; private set; }
  }
}
