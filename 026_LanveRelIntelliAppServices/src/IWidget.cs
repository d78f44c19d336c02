using System.ComponentModel;

using LanveRel.IntelliAppServices.Collections;
using LanveRel.IntelliAppServices.Parameters;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Host;
using Prism.Runtime.AES.IntelliApp;
using Prism.Runtime.AES.Serialization;
using Prism.Runtime.Base.ObjectModel;

namespace LanveRel.IntelliAppServices
{
    /// <summary>
    /// Represents a query element which could be inserted into a Query.
    /// </summary>
    public interface IWidget : IQueriable, IIntelliDataObject, IContext, IDocument, IHierarchy, IDocumentSerialize, INotifyPropertyChanged
    {
        PropertyBag AttachedProperties
        {
            get;
        }
         
        /// <summary>
        /// Gets or sets the <see cref="WidgetPanel"/> array of this component.
        /// This property acts as an IquiriablePanel.
        /// </summary>
        WidgetPanel[] Panels
        {
            get;
            set;
        }

        /// <summary>
        /// Gets the widget linked to this component.
        /// </summary>
        IWidget LinkedWidget
        {
            get;
        }

        string DataSourceDID { get; set; }

        DimensionDictionary GetDimensions(PanelType axis);

        /// <summary>
        /// The axis is a PanelType flag value.
        /// </summary>
        void UpdateInput(IntelliValue v, PanelType axis);

        /// <summary>
        /// Removes the inputs for the given dimensions from the given axis.
        /// </summary>
        void RemoveInputs(DimensionDictionary dims, PanelType axis);
    }
}
