using System;
using Prism.Libraries.QuestionComposition.Data;
using System.Xml.Serialization;

namespace LanveRel.IntelliAppServices.Data.Panels.Items
{
  /// <summary>
  /// This class represents an item of data holding a static number that can be
  /// contained by a <see cref="DataPanel"/>.
  /// </summary>
  public class NumericItem : DataPanelItem
  {
    /// <inherit />
    public NumericItem(DataPanel host) : base(host, "D")
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="NumericItem"/> class.
    /// </summary>
    /// <param name="host">The containing data panel.</param>
    /// <param name="number">A number that composes this number item.</param>
    public NumericItem(DataPanel host, StaticNumber number) : base(host, number)
    {
    }

    /// <summary>
    /// Gets the value of this item as a number.
    /// </summary>
    public Double DoubleValue
    {
      get
      {
        // Assignable must be a StaticNumber, or this cast throws InvalidCastException. Items made
        // by NumericPanel always meet this.
        return (Double)(StaticNumber)Assignable;
      }
    }

    /// <summary>
    /// Gets the value of the assignable as a 32 bit integer.
    /// </summary>
    public Double Integer32Value
    {
      get
      {
        return (Int32)(StaticNumber)Assignable;
      }
    }

    /// <inheritdoc />
    public override IDimension Dimensionality
    {
      // A static number has no dimension and no data source, so these members return null and
      // empty.
      get { return null; }
    }

    /// <inheritdoc />
    public override string DatasourceId
    {
      get { return String.Empty; }
    }

    /// <inheritdoc />
    public override string Description
    {
      get
      {
        // The description is the number's own string form.
        return Assignable.ToString();
      }
    }
  }
}
