/*
 * Panel widget document marked NotDataBound with no members of its own. Its constructors pass a
 * title (or an empty title) or a did string, plus the parent context, to WidgetDocumentX.
 */
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.AES.Documents;

namespace Prism.Service
{
    [NotDataBound]
    public class PanelDocument : WidgetDocumentX
    {
        public PanelDocument(string title, IContext parent)
            : base(title, parent)
        {

        }

        public PanelDocument(IContext parent)
            : this(string.Empty, parent)
        {

        }
        public PanelDocument(IContext parent, string did)
            : base(parent, did)
        {

        }
    }
}
