/*
 * Connection settings for a CSV file source: a file path, password and culture passed to
 * FileConnectionProperties under the "CSV" tag, plus an optional CSV schema.
 */
namespace Prism.Libraries.QuestionComposition.Databases.CSV
{
    using System.Xml.Serialization;
    using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
    using Prism.Runtime.Common;

    public class CSVConnectionProperties : FileConnectionProperties
    {
        /// <summary>
        /// Parameterless form for XML serialization; path and password start empty, culture and
        /// schema start null.
        /// </summary>
        public CSVConnectionProperties()
            : this(string.Empty, string.Empty, null, null)
        { }

        public CSVConnectionProperties(string path) : this(path, string.Empty, null) { }

        public CSVConnectionProperties(string path, string password, System.Globalization.CultureInfo culture) : 
            this(path, password, culture, null)
        { }

        public CSVConnectionProperties(string path, string password, System.Globalization.CultureInfo culture, ICSVSchema csvSchema) : 
            base("CSV", path, password, string.Empty, culture) 
        {
            CSVSchema = csvSchema;
        }

        [XmlElement]
        public ICSVSchema CSVSchema { get; set; }
    }
}
