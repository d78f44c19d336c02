using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Parameters;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Serialization;

namespace LanveRel.IntelliAppServices
{
    
    /// <summary>
    /// This interface extends the series of interfaces that all widgets have to implement and
    /// also declares the required tools to be taken into account to behave as a widget and shows
    /// the capability to affect and to be affected by a scoping mechanism.
    /// </summary>
    public interface ISelectionWidget : IIntelliDataObject, IWidget, IContext, IDocument, IHierarchy, IDocumentSerialize
    {
        /// <summary>
        /// Each boolean chooses whether the change spreads to outgoing widgets and to the scope
        /// hierarchy, and whether the widget refreshes afterwards.
        /// </summary>
        bool SetSelection(SelectionChangedSources source, IntelliValue value, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh);

        /// <summary>
        /// Takes the same propagation switches as SetSelection, but clears the selection instead of
        /// setting it.
        /// </summary>
        bool ClearSelection(SelectionChangedSources source, bool updateOutgoingWidgets, bool updateScopeHierarchy, bool refresh);

        ScopeBindings ScopeBinding
        {
            get;
            set;
        }

        bool IsAutoUpdateEnabled
        {
            get;
            set;
        }

        #region Properties
        IntelliValueType SelectionType
        {
            get;
        }

        IntelliValue CurrentValue
        {
            get;
        }
        #endregion
    }
}
