using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Interface for IntelliApps and IntelliApps components, which hosts IntelliPanel.
    /// </summary>
    public interface IAnalyticalPanel : IScopeHost, IDocument, IHierarchy, IDocumentSerialize, IContext
    {
        /// <summary>
        /// Gets the IntellPanels in hierarchy.
        /// </summary>
        WidgetCollection Widgets
        {
            get;
        }

    }
}
