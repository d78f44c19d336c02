using System;
using System.IO;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Host;

namespace LanveRel.InformationSharing.Serialization
{
    /// <summary>
    /// Reads Prism documents saved in the older serial (plain XML, not compound storage) format.
    /// </summary>
    public class PDocFileReader
    {
        private readonly Prism.Runtime.AES.Host.Environment _environment;

        public PDocFileReader(Prism.Runtime.AES.Host.Environment environment)
        {
            _environment = environment;
        }

        /// <summary>
        /// Loads the document XML from the local file into the reader's environment.
        /// </summary>
        public PrismDocument OLD_SERIAL_OPEN(String pathname)
        {
            using (FileStream stream = new FileStream(pathname, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return new PrismDocumentReader(_environment).CreateDocument(stream) as PrismDocument;
            }
        }
    }
}
