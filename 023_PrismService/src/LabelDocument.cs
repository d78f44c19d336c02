/*
 * Label widget document marked NotDataBound with no members of its own. Its constructors pass a
 * title (or an empty title) or a did string, plus the parent context, to WidgetDocumentX.
 */
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.AES.Documents;

namespace Prism.Service
{
    [NotDataBound]
    public class LabelDocument : WidgetDocumentX
    {
        public LabelDocument(string title, IContext parent)
            : base(title, parent)
        {

        }

        public LabelDocument(IContext parent)
            : this(string.Empty, parent)
        {

        }
        public LabelDocument(IContext parent, string did)
            : base(parent, did)
        {

        }
    }
}
