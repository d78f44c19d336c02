/*
 * Writes a ServiceSheetDocument with the base sheet writer but with theme output switched off,
 * matching the reader, which discards any theme.
 */
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.Base.Serialization;
using LanveRel.InformationSharing.Documents;

namespace Prism.Service
{
    public class ServiceSheetDocumentWriter : SheetDocumentWriter
    {
        public ServiceSheetDocumentWriter(string ssid, ServiceSheetDocument sdoc)
            : base(ssid, sdoc)
        {
            SerializeTheme = false;
        }
        
    }
}
