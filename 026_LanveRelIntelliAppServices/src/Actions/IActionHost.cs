using System.ComponentModel;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.IntelliAppServices.Actions
{
    /// <summary>
    /// Interface declaring the methods, properties and events
    /// an object should define in order to be considered as a
    /// proper <see cref="ActionBase"/> host.
    /// </summary>
    public interface IActionHost : IDocument, IHierarchy, IDocumentSerialize, INotifyPropertyChanged
    {
        /// <summary>
        /// Gets or sets <see cref="ActionBase"/> of this <see cref="IActionHost"/> instance.
        /// </summary>
        ActionBase Action
        {
            get;
            set;
        }

        /// <summary>
        /// The analytical panel that holds this host.
        /// </summary>
        IAnalyticalPanel Container { get; }
    }
}
