/*
 * Base user control holding an ElementDocument that only its constructors set. The parameterless
 * one leaves it null; the other rejects null.
 */
using System.Windows.Controls;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSharing.Widgets.Views
{
    public class ViewBase : UserControl
    {
        public ElementDocument Document { get; private set; }

        public ViewBase()
        {
        }

        public ViewBase(ElementDocument document)
        {
            PrismNullArgumentException.VerifyNotNull(document, "document");
            this.Document = document;
        }
    }
}
