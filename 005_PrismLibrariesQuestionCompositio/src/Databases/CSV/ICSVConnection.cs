/*
 * Extends an ADO.NET connection with a CSV schema that can be read and set.
 */
using System.Data;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;

namespace Prism.Libraries.QuestionComposition.Databases.CSV {
    internal interface ICSVConnection: IDbConnection {
        ICSVSchema CSVSchema { get; set; }
    }
}
