/*
 * One field in a CSV layout: its name, caption and type, whether it is delimited or of fixed
 * width, its quoting, null text and trimming, and whether it is ignored or optional. It can clone
 * itself and write itself as XML.
 */
using System;
using System.Xml.Linq;

namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    public interface ICSVField
    {
        Boolean Delimited { get; set; }
        String FieldName{ get; set;}
        String FieldCaption { get; set; }
        String FieldType { get; set; }
        int FixedLength { get; set;}
        String Delimiter { get; set; }
        FieldQuotation FieldQuotation { get; }
        String FieldNullValue { get; set; }
        TrimMode FieldTrimMode { get; set; }
        Boolean FieldIgnored { get; set; }
        Boolean FieldOptional { get; set; }

        ICSVField Clone();

        XElement GetXml();
    }
}
