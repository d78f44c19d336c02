using System;
using Prism.Libraries.QuestionComposition.Data;
using System.Xml.Serialization;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data.Calculations;

namespace LanveRel.IntelliAppServices.Data.Panels.Items
{
  /// <summary>
  /// This class represents an item of data holding a static string that can be
  /// contained by a <see cref="DataPanel"/>.
  /// </summary>
  public class TextItem : DataPanelItem
  {
    /// <inherit />
    public TextItem(DataPanel host) : base(host, "D")
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextItem"/> class.
    /// </summary>
    /// <param name="host">The containing data panel.</param>
    /// <param name="s">A string that composes this text item.</param>
    public TextItem(DataPanel host, StaticString s) : base(host, (Prism.Libraries.QuestionComposition.Data.Parameterization.IAssignable)s)
    {
    }

    /// <summary>
    /// Gets the value of this item as a string.
    /// </summary>
    public String Text
    {
      get
      {
        // The text comes from the assignable's ToString. For items made by TextPanel, that
        // assignable is a StaticString.
        return Assignable.ToString();
      }
    }

    /// <inheritdoc />
    public override IDimension Dimensionality
    {
      // A static string has no dimension and no data source.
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
        return Assignable.ToString();
      }
    }
  }
}
