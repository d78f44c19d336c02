using System.Collections.Generic;
using System.ComponentModel;

using LanveRel.IntelliAppServices.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Represents a data aware container, normally <see cref="LanveRel.IntelliAppServices.WidgetPanel"/>, 
    /// which contains other <see cref="LanveRel.IntelliAppServices.IExplicitlyConnected"/> components.
    /// </summary>
    public interface IExplicitlyConnected : ISelectionWidget, IIntelliDataObject, IContext, IDocument, IHierarchy, IDocumentSerialize, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the ids of the objects this component affects.
        /// </summary>
        IEnumerable<string> GetAffectedIds();
    }
}
