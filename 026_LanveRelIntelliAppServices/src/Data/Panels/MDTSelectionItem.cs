/*
 * Represents one selected value as two strings: the caption of its data item and a name for the
 * value. Constructors turn an assignable into that name: a member name for text fields, invariant
 * ticks for dates, and otherwise a caption, optionally masked. GetData turns the name back into a
 * typed value for a field, and Create chooses which constructor applies. The names in _All and
 * _Nothing mark the IsAll and IsNothing states. Only the n and di attributes are persisted.
 */
namespace LanveRel.IntelliAppServices.Data.Panels
{
  using System;
  using System.Collections.Generic;
  using Prism.Runtime.AES.Tools;
  using System.Xml;
  using LanveRel.IntelliAppServices.Data.Panels.Items;
  using Prism.Libraries.QuestionComposition.Data.Parameterization;
  using Prism.Libraries.QuestionComposition.Data;
  using LanveRel.InformationSourceManager.Tools;
  using LanveRel.InformationSourceManager.DataFormatting;
  using System.Linq;
  using Prism.Runtime.Base.Exceptions;

  public class MDTSelectionItem: Iobject
  {
    #region constants
    internal const string _All = "@@ALL@@";
    internal const string _Nothing = "@@NULL@@";
    #endregion
    #region constructors
    public MDTSelectionItem(SetItem dataItem, IAssignable selectionItem, LanveRel.InformationSourceManager.DataFormatting.MaskFormat mask)
    {

      // DataItem is set before any branch, so every early return still carries the caption.
      DataItem = dataItem.Caption;
      var imem = selectionItem  as IMember;
      //either string default
      if (imem != null && dataItem.IsText)
      {
        Name = imem.Name;
        return;
      }

      //or datetime default
      if ( dataItem.IsDateTime  && imem != null && imem.HasDateTimeInfo  )
      {
        Name = imem.DateTimeInfo.AsDateTime.Ticks.ToString(Culture.Invariant);
        return;
      }
      // Any other case uses the member's caption, replaced by the mask's rendering when a mask
      // with a non-null Mask is given.
      var name = MetadataCaptions.Get(selectionItem);
      if (mask != null && mask.Mask != null)
      {
        name = mask.Mask.ApplyOn(selectionItem);
      }
      Name = name;
    }
    /// <summary>
    /// Passes the first MaskFormat found among the field's formats, or null when there is none.
    /// </summary>
    public MDTSelectionItem(SetItem dataItem, IAssignable selectionItem)
      : this(dataItem, selectionItem, dataItem.Formats.OfType<MaskFormat>().FirstOrDefault())
    {
      
    }
    public MDTSelectionItem(string dataItem, string name)
    {
      Name = name;
      DataItem = dataItem;
    }
    public MDTSelectionItem() {}
    #endregion
    #region properties
    public string DataItem { get; set; }
    public string Name { get; set; }

    public bool IsAll { get { return !string.IsNullOrEmpty(Name) && Name.Equals(_All); } }
    public bool IsNothing { get { return !string.IsNullOrEmpty(Name) && Name.Equals(_Nothing); } }
    /// <summary>
    /// An item counts as valid only when both the name and the data item caption are non-empty.
    /// </summary>
    public bool IsValid { get { return !string.IsNullOrEmpty(Name) && !string.IsNullOrEmpty(DataItem); } }
    #endregion
    #region methods
    public object GetData(SetItem field)
    {
      if (field.IsDateTime)
      {
        long ticks;
        // The mask format is tried first so numeric captions such as a year read as dates;
        // the constructor also stores dates as ticks, for example "630822816000000000".
        DateTime result;
        if (DateTime.TryParseExact(Name, field.MaskFormatString,
          field.MaskFormatProvider,
          System.Globalization.DateTimeStyles.None, out result))
        {
          return result;
        }        
        // Ticks outside DateTime's range fall through to return the raw name, instead of making
        // the DateTime constructor throw.
        if (long.TryParse(Name, System.Globalization.NumberStyles.Any, Culture.Invariant, out ticks)
          && ticks >= DateTime.MinValue.Ticks && ticks <= DateTime.MaxValue.Ticks)
        {
          return new DateTime(ticks);
        }
      }
      else if (field.IsNumeric)
      {
        // A dot chooses double parsing: "12.5" returns a double 12.5, while "12" returns a long
        // 12.
        if (Name.IndexOf(".") > -1)
        {
          double act;
          if (double.TryParse(Name, System.Globalization.NumberStyles.Any,
            field.MaskFormatProvider, out act))
          {
            return act;
          }
        }
        else
        {
          long act2;
          if (long.TryParse(Name, System.Globalization.NumberStyles.Any,
            field.MaskFormatProvider, out act2))
          {
            return act2;
          }
        }
      }
      // Names that fail to parse, and fields that are neither dates nor numbers, come back as the
      // original string.
      return Name;
    }
    public static MDTSelectionItem Create(SetItem dataItem, object data)
    {
      PrismNullArgumentException.VerifyNotNull(dataItem, "dataItem");
      // A null dataItem throws, but a null value simply yields no selection item.
      if(data==null)
        return null;
      var dataAsAssignable = data as IAssignable;
      if (dataAsAssignable != null)
      {
        // An assignable equal to the field's own assignable stands for the whole field, so it
        // becomes the All marker.
        if (AssignableTools.IsEqual(dataItem.Assignable, dataAsAssignable))
          return All(dataItem.Caption);
        return new MDTSelectionItem(dataItem, dataAsAssignable);
      }
      // Values that are not assignables keep their ToString text as the name.
      return new MDTSelectionItem(dataItem.Caption, data.ToString());
    }
    public static MDTSelectionItem All(string dataItem){
      return new MDTSelectionItem(dataItem, _All);
    }

    #endregion
    #region interface implementations
    /// <summary>
    /// Both keys are read with the indexer, so a missing n or di attribute throws
    /// KeyNotFoundException.
    /// </summary>
    public void Deserialize(XmlTextReader reader, Dictionary<string, string> attributes, string ssid)
    {
      Name = attributes["n"];
      DataItem = attributes["di"];
    }
    public void GetAttributes(Dictionary<string, string> attributes)
    {
      attributes["n"] = Name;
      attributes["di"] = DataItem;
    }
    /// <summary>
    /// All state travels through GetAttributes; this method writes nothing.
    /// </summary>
    public void Serialize(XmlTextWriter writer, string ssid)
    {
      
    }
    #endregion
  }
}
