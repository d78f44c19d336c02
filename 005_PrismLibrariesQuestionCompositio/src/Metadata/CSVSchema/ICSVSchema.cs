/*
 * Full layout for reading a CSV source: delimited or fixed width, rows to skip at the start and
 * end, whether the first row holds field names, the fields, record filters and forced column
 * types, plus the culture, decimal, thousands and quote symbols used to parse values.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    public interface ICSVSchema : IXmlAble
    {
        CSVType CsvType { get; set; }
        Boolean IgnoreEmpty { get; set; }
        int IgnoreFirst { get; set; }
        int IgnoreLast { get; set; }
        Boolean FirstRowAsFieldsNames { get; set; }
        List<ICSVField> Fields { get; }
        List<RecordCondition> RecordConditions { get; }
        Dictionary<String, CSVDataType> ForcedColumnDataType { get; }
        CultureInfo Culture { get; set; }
        char? DecimalSymbol {get; set;}
        char? ThousandsSymbol { get; set; }
        String TextQuotation { get; set; }

        Type RecordType();
        ICSVSchema Clone();
    }
}
