using System.ComponentModel;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Interface represents the new IntelliAppManager document class.
    /// </summary>
    /// <remarks>
    /// This interface is associated with AIS libraries V2.
    /// </remarks>
    public interface IIntelliApp : IDocument, IHierarchy, IDocumentSerialize, INotifyPropertyChanged
    {
        IntelliAppManagerDocument IntelliApp
        {
            get;
        }

        bool Loading
        {
            get;
        }
    }
}
