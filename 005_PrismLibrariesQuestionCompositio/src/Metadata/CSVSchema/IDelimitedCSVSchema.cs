/*
 * CSV layout for delimited files, which adds the delimiter text.
 */
using System;
using Prism.Runtime.Base.ObjectModel;

namespace Prism.Libraries.QuestionComposition.Metadata.CSVSchema
{
    public interface IDelimitedCSVSchema : ICSVSchema
    {
        String Delimiter { get; set; }
    }
}
