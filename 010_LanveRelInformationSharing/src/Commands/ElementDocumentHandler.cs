/*
 * Callback signature receiving a single element document to handle.
 */
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.Commands
{
    public delegate void ElementDocumentHandler(ElementDocument edoc);
}
