/*
 * Serializes a DataTable for the client as a JSON object with a "metadata" array, a "data" array
 * of rows and any extra properties stored on the table. Columns whose field metadata is missing or
 * flagged isHighLevel are left out of both arrays. The flags computed while writing the metadata
 * decide which cells each row writes, so row positions line up with metadata entries. Each cell is
 * written either as an object with caption, data and CSS-like style, or, by the light instance, as
 * its bare value.
 */
using System;
using System.Data;
using System.Dynamic;
using Newtonsoft.Json;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Documents;
using Prism.Service.Widgets.Data;

namespace Prism.Service.Serialization
{
  public class DataTableConverter : JsonConverter
  {
    public static readonly string WriteMetadataAttribute= "additionalJson";
    public static readonly string AdditionalJsonAttribute = "writeMetadata";

    public static readonly JsonConverter Instance = new DataTableConverter();
    /// <summary>
    /// Uses the same logic as Instance but writes each cell as its raw value, without caption or
    /// style.
    /// </summary>
    public static readonly JsonConverter Instance_light = new DataTableConverter() { _light = true };

    private bool _light = false;

    private void WriteValue(DataTableValue v, JsonWriter writer, JsonSerializer serializer)
    {
      if (_light)
      {
        writer.WriteValue(v.Value);
        return;
      }

      writer.WriteStartObject();
      var style = v.Style;

      writer.WritePropertyName("text");
      writer.WriteValue(v.Caption);

      writer.WritePropertyName("data");
      object datavalue = v.Value;
      // Values of type obj go to the serializer; any other value goes through the raw-JSON check
      // below.
      if (datavalue is obj) serializer.Serialize(writer, datavalue); // all "dynamic" manage their own serialization
      else
      {
        string strval = datavalue as string;
        // A string that starts with '{' and ends with '}', or starts with '[' and ends with ']',
        // is emitted as raw JSON, so "[1,2]" becomes an array rather than a quoted string; any
        // other value, including an empty string, is written as a normal JSON value.
        if (!string.IsNullOrEmpty(strval) &&
            ((strval[0] == '{' && strval[strval.Length - 1] == '}') ||
             (strval[0] == '[' && strval[strval.Length - 1] == ']')))
          writer.WriteRaw(strval);
        else
          writer.WriteValue(datavalue);
      }

      if (style != null) WriteValueFormatting(style, writer, serializer);

      writer.WriteEndObject();
    }

    /// <summary>
    /// Maps style properties onto CSS-like keys. For example, a font size of 12 becomes "12pt", and
    /// a TextStyle of Bold|Italic sets both font-weight and font-style. A data bar, circle or
    /// square format also contributes its color as background-color.
    /// </summary>
    private void WriteValueFormatting(DataBoundStyle s, JsonWriter writer, JsonSerializer serializer)
    {
      TextStyle tstyle;
      obj r = new obj();
      foreach (var prop in s)
      {
        if (prop.Property == StyleProperties.ForegroundColorProperty) r["color"] = prop.Value;
        else if (prop.Property == StyleProperties.BackgroundColorProperty) r["background-color"] = prop.Value;
        else if (prop.Property == StyleProperties.FontSizeProperty) r["font-size"] = prop.Value.ToString() + "pt";
        else if (prop.Property == StyleProperties.FontFamilyNameProperty) r["font-family"] = prop.Value;
        else if (prop.Property == StyleProperties.TextStyleProperty)
        {
          tstyle = (TextStyle)prop.Value;
          if ((tstyle & TextStyle.Bold) != 0) r["font-weight"] = "bold";
          if ((tstyle & TextStyle.Italic) != 0) r["font-style"] = "italic";
          if ((tstyle & TextStyle.Underline) != 0) r["text-decoration"] = "underline";
        }
        else if (
          prop.Property == DataBarFormat.DataBarMetadataProperty ||
          prop.Property == DataCircleFormat.DataCircleMetadataProperty ||
          prop.Property == DataSquareFormat.DataSquareMetadataProperty)
        {
          r.Set("background-color", ((ContinuousDoubleAndColorFormatMetadata)prop.Value).Color);
        }
      }

      // The "style" property is left out entirely when no recognised style property was found.
      if (!r.IsEmpty)
      {
        writer.WritePropertyName("style");
        serializer.Serialize(writer, r);
      }
    }

    private bool[] TraverseMetadata(JsonWriter writer, DataTable dtable, JsonSerializer serializer)
    {
      int colcount = dtable.Columns.Count;
      writer.WriteStartArray();
      DataColumn column;
      obj _meta;

      bool[] needWrite = new bool[colcount];
      for (int ci = 0; ci < colcount; ci++)
      {
        column = dtable.Columns[ci];
        _meta = column.GetFieldMetadata(true);
        // A column is written only when it has metadata and isHighLevel is not true; a missing
        // isHighLevel counts as false. For example, three columns whose middle one is high-level
        // give two metadata entries.
        var needyMeta = needWrite[ci] = _meta != null ? !(_meta.Get<bool?>("isHighLevel") ?? false) : false;
        if (needyMeta)
          serializer.Serialize(writer, _meta);
      }

      writer.WriteEndArray();

      return needWrite;
    }

    private void WriteData(JsonWriter writer, DataTable dtable, bool[] writecol, JsonSerializer serializer)
    {
      writer.WriteStartArray();
      int rowcount = dtable.Rows.Count, colcount = dtable.Columns.Count;
      for (int ri = 0; ri < rowcount; ri++)
      {
        DataRow r = dtable.Rows[ri];
        writer.WriteStartArray();
        for (int ci = 0; ci < colcount; ci++)
        {
          // Skips the same columns that TraverseMetadata left out, so each row has one cell per
          // metadata entry; every written cell must hold a DataTableValue, or the cast throws.
          if (!writecol[ci]) continue;

          var val = (DataTableValue)r[ci];
          WriteValue(val, writer, serializer);
        }
        writer.WriteEndArray();
      }
      writer.WriteEndArray();
    }

    public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
    {
      DataTable dtable = (DataTable)value;
      bool[] needMetadataCols = null;

      writer.WriteStartObject();

      writer.WritePropertyName("metadata");
      // Metadata must be written first, because its return value selects the columns that
      // WriteData emits.
      needMetadataCols = TraverseMetadata(writer, dtable, serializer);

      writer.WritePropertyName("data");
      WriteData(writer, dtable, needMetadataCols, serializer);

      // Key/value pairs stored under AdditionalJsonAttribute in the table's extended properties
      // become extra top-level properties after "data".
      var xtended = dtable.ExtendedProperties[AdditionalJsonAttribute] as obj;
      if (xtended != null)
      {
        foreach (var keyval in xtended)
        {
          writer.WritePropertyName(keyval.Key);
          serializer.Serialize(writer, keyval.Value);
        }
      }

      writer.WriteEndObject();
    }

    /// <summary>
    /// unsupported
    /// </summary>
    public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
    {
      throw new NotSupportedException();
    }

    public override bool CanConvert(Type objectType)
    {
      // Only the exact DataTable type matches; subclasses are not claimed by this converter.
      if (objectType == typeof(DataTable)) return true;
      return false;
    }

  }
}
