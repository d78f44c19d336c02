using System.ComponentModel;

using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.IntelliAppServices.Data
{
    /// <summary>
    /// Interface declaring the methods, properties and events
    /// an object should define in order to be considered as a
    /// proper <see cref="ScopeContainer"/> host.
    /// </summary>
    public interface IScopeHost : IDocument, IHierarchy, IDocumentSerialize, IContext, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets <see cref="ScopeContainer"/> of this <see cref="IScopeHost"/> instance.
        /// </summary>
        ScopeContainer ScopeContainer
        {
            get;
        }

    }
}
