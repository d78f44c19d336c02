using System;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.AES.Host;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES.Tools;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace LanveRel.IntelliAppServices.Data.Panels
{
  /// <summary>
  /// Data panel for an iApp text input field.
  /// </summary>
  public class TextSelectionPanel : SelectionPanelBase
  {
    #region Constants ==========================================================

    /// <summary>
    /// String constant used to represent an empty set.
    /// </summary>
    public const String Nothing = "N/A";

    #endregion Constants

    #region Fields =============================================================

    /// <summary>
    /// Trimming starts off, so text is kept as entered. All and reset both default to empty, and
    /// nothing defaults to "N/A".
    /// </summary>
    private Boolean _trimWhiteSpaces = false;
    private String _defaultAllValue = String.Empty;
    private String _defaultResetValue = String.Empty;
    private String _defaultNothingValue = TextSelectionPanel.Nothing;
    private String _text = String.Empty;

    #endregion Fields

    #region Constructors =======================================================

    /// <summary>
    /// Initializes a new instance of the <see cref="TextSelectionPanel"/> class.
    /// </summary>
    public TextSelectionPanel() : base()
    {
      // The value type is fixed to String, so Selection and any bindings treat this panel's state
      // as text.
      ValueType = IntelliValueType.String;
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="TextSelectionPanel"/> class.
    /// </summary>
    /// <param name="host">Container that hosts this selection panel.</param>
    public TextSelectionPanel(WidgetData host) : this()
    {
      // Selection reads Host.Host, so this panel must have a host before Selection is read.
      Host = host;
    }

    #endregion Constructors

    #region Public =============================================================

    #region Properties

    /// <exclude/>
    [global::System.Xml.Serialization.XmlAttributeAttribute]
    public String DefaultReset
    {
      get
      {
        return _defaultResetValue;
      }
      set
      {
        UpdateOnChangeAndRaise(ref _defaultResetValue, value, g=>this.DefaultReset);
      }
    }

    /// <exclude/>
    [global::System.Xml.Serialization.XmlAttributeAttribute]
    public String DefaultAll
    {
      get
      {
        return _defaultAllValue;
      }
      set
      {
        UpdateOnChangeAndRaise(ref _defaultAllValue, value, g=>this.DefaultAll);
      }
    }

    /// <exclude/>
    [global::System.Xml.Serialization.XmlAttributeAttribute]
    public String DefaultNothing
    {
      get
      {
        return _defaultNothingValue;
      }
      set
      {
        UpdateOnChangeAndRaise(ref _defaultNothingValue, value, g=>this.DefaultNothing);
      }
    }

    /// <summary>
    /// Gets or sets the value that this iApp selection panel currently holds.
    /// Changing the value of Text raises the change notification.
    /// </summary>
    [global::System.Xml.Serialization.XmlAttributeAttribute]
    public String Text
    {
      get
      {
        return _text;
      }
      set
      {
        // Null is stored as empty, so later comparisons, Trim and serialization never see null.
        if(value == null)
        {
          value = String.Empty;
        }

        // Trimming happens before the equality check. With trimming on, setting " a " when Text is
        // "a" counts as no change and raises nothing.
        if(TrimWhiteSpaces == true)
        {
          value = value.Trim();
        }
        if(value == Text)
        {
          return;  // Nothing changed.
        }

        // Only this setter raises a selection change, with source ui. SetSelectionCore and the
        // default operations raise only the Text property change.
        _text = value;

        // Raise change.
        RaiseSelectionChange(SelectionChangedSources.ui);
        RaisePropertyChanged("Text");
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether Text or Value should be trimmed before
    /// being returned.
    /// </summary>
    /// <remarks>
    /// Setting this value to true will automatically trim Text and Value.
    /// </remarks>
    [global::System.Xml.Serialization.XmlAttributeAttribute]
    public Boolean TrimWhiteSpaces
    {
      get
      {
        return _trimWhiteSpaces;
      }
      set
      {
        if (_trimWhiteSpaces == value) return;

        _trimWhiteSpaces = value;
        // Passing Text back through its own setter trims the stored text once trimming is switched
        // on. Switching trimming off cannot bring back spaces already removed.
        Text = Text;
        RaisePropertyChanged("TrimWhiteSpaces");
      }
    }

    /// <summary>
    /// Gets a boundable object representing the current state of this selection panel.
    /// </summary>
    public override IntelliValue Selection
    {
      get
      {
         // A new value is built from _text on every read, so callers never share state with the
         // panel.
         return new IntelliValue(Host.Host.GetEnvironment(), IntelliValueType.String, _text, Host.Host.DID);
      }
    }

    #endregion Properties

    #region Methods

    #region IIntelliDataPanel members

    #region Protected

    /// <summary>
    /// Sets the current state of this selection panel to match the value represented by a 
    /// boundable object.
    /// </summary>
    /// <param name="value">A set of parameters that define the state to which this 
    /// selection panel should be set.</param>
    /// <returns>Value indicating whether the current state of the panel was changed.</returns>
    protected override Boolean SetSelectionCore(IntelliValue value)
    {
      // Get text.
      String text = value.ValueAsString;

      // Same text, so return without change.
      if (_text == text) return false;

      // Set the text.
      _text = text;

      // Raise changed event.
      RaisePropertyChanged("Text");

      return true;
    }

    /// <summary>
    /// Performs a select-all operation on the selection panel. [If implemented] Any actionable
    /// records will be returned marked as selected; all other records returned will be unselected.
    /// </summary>
    /// <returns>Value indicating whether the current state of the panel was changed.</returns>
    protected override Boolean SelectAllCore()
    {
      // Returning false when the text already equals the default tells the caller that no change
      // took place. The default is stored without trimming.
      if(_text == DefaultAll) return false;

      _text = DefaultAll;
      RaisePropertyChanged("Text");
      return true;
    }

    /// <summary>
    /// Performs a select-nothing operation on the selection panel. [If implemented] All actionable
    /// records will be returned marked as unselected; all other records returned will be unselected.
    /// </summary>
    /// <returns>Value indicating whether the current state of the panel was changed.</returns>
    protected override Boolean SelectNothingCore()
    {
      // The "nothing" default is "N/A" unless it is configured or restored, so an empty text does
      // not count as the nothing state.
      if(_text == DefaultNothing) return false; // Nothing changed.

      _text = DefaultNothing;
      RaisePropertyChanged("Text");
      return true;
    }

    /// <summary>
    /// Sets the selection panel to a state such that the QueryString Processor
    /// that invoked the query from which this selection panel generated its data will 
    /// exclude/include this selection panel from query processing.
    /// </summary>
    /// <returns>Value indicating whether the selection panel state changed.</returns>
    protected override Boolean ClearSelectionCore()
    {
      // Reset restores DefaultReset, which is empty unless configured.
      if(_text == DefaultReset) return false;

      _text = DefaultReset;
      RaisePropertyChanged("Text");
      return true;
    }

    #endregion Protected

    /// <summary>
    /// Copies the assignables of this panel into a collection. This panel has none.
    /// </summary>
    /// <param name="collection">The collection to copy into.</param>
    public override void CopyAssignables(IAssignableCollection collection)
    {
    }

    /// <summary>
    /// Gets the assignables of this panel. This panel returns an empty collection.
    /// </summary>
    /// <returns>An empty assignable collection.</returns>
    public override IAssignableEnumerator GetAssignables()
    {
      return new AssignableCollection();
    }

    #region Protected

    /// <summary>
    /// Performs any data processing operations on assignable data, prior to query processing.
    /// </summary>
    protected override void HandlePreQueryProcessCore()
    {
    }

    /// <summary>
    /// Performs any data processing operations required after query processing.
    /// </summary>
    /// <param name="result">Result of the query.</param>
    /// <returns>Value indicating processing succeeded.</returns>
    protected override Boolean HandlePostQueryProcessCore(IResult result)
    {
      // This always returns false, whatever the query result.
      return false;
    }

    #endregion Protected

    #endregion IIntelliDataPanel members

    #region IIntelliStateSerialization Members

    /// <inheritdoc/>
    public override void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
    {
      base.Deserialize(reader, attributes, ssid);

      // The "value" attribute is required; if it is missing, the dictionary throws
      // KeyNotFoundException. The other keys are optional and leave the current values when
      // absent. All fields are assigned directly, so no change events fire and no trimming is
      // applied.
      _text = attributes["value"];
      if (attributes.ContainsKey("trimWhiteSpaces"))
        _trimWhiteSpaces = IobjectTools.GetBoolValue(attributes["trimWhiteSpaces"]);
      if (attributes.ContainsKey("defaultResetValue"))
        _defaultResetValue = attributes["defaultResetValue"];
      if (attributes.ContainsKey("defaultNothingValue"))
        _defaultNothingValue = attributes["defaultNothingValue"];
      if (attributes.ContainsKey("defaultAllValue"))
        _defaultAllValue = attributes["defaultAllValue"];
    }

    /// <inheritdoc/>
    public override void GetAttributes(Dictionary<string, string> attributes)
    {
      base.GetAttributes(attributes);

      // These key names must match the ones read in Deserialize, or saved state will not restore.
      attributes["value"] = _text;
      attributes["trimWhiteSpaces"] = IobjectTools.GetStringValue(_trimWhiteSpaces);
      attributes["defaultResetValue"] = IobjectTools.GetStringValue(_defaultResetValue);
      attributes["defaultNothingValue"] = IobjectTools.GetStringValue(_defaultNothingValue);
      attributes["defaultAllValue"] = IobjectTools.GetStringValue(_defaultAllValue);
    }

    /// <inheritdoc />
    /// <remarks>This node is serialized as an embedded document</remarks>
    public override void Serialize(XmlTextWriter writer, String ssid)
    {
      base.Serialize(writer, ssid);
    }

    #endregion IIntelliStateSerialization Members
    #endregion Methods

    #endregion Public
  }
}
