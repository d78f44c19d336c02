using System;
using System.IO;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Writes a Prism document to a plain XML file (*.xml), with its data sources in full so the
    /// file opens on its own.
    /// </summary>
    public class PDocXmlFileWriter
    {
        private readonly PrismDocument _document;

        public PDocXmlFileWriter(PrismDocument document)
        {
            _document = document;
        }

        /// <summary>
        /// Gets the file-type title of Prism XML documents shown in the Open dialog filter.
        /// </summary>
        public static string GetTitle()
        {
            return BrandStringFormatter.Convert("{0} XML Documents", Brand.Brand_prism);
        }

        /// <summary>
        /// Saves the document to the given local file, replacing it if it exists.
        /// </summary>
        public void Write(String pathname)
        {
            PrismDocumentWriter writer = new PrismDocumentWriter(_document, DataSourceSerializationType.Full);
            writer.Serialize(new FileStream(pathname, FileMode.Create, FileAccess.Write), true);
        }
    }
}
