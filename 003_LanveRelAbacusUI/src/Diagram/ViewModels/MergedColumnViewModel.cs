/*
 * A view model for a merged column on the diagram. It extends the column view model with a diagram
 * host view model, which is serialized as an XML element and created with default bounds when a
 * model is attached. Duplication is disabled for merged columns.
 */
using System.Xml.Serialization;

using LanveRel.InformationSourceManager.Abacus.Model;
using Prism.Dravovex.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class MergedColumnViewModel : ColumnViewModel, IDiagramElementViewModel
    {
        #region Constructors

        #region Private fields

        private vmLmnt _diagramHostViewModel;

        #endregion

        public MergedColumnViewModel ()
        {}

        public MergedColumnViewModel (MergedColumnTableViewModel parent, MergedColumn model) : base (parent, model)
        {}

        #endregion
        
        /// <summary>
        /// Gets the model.
        /// </summary>
        public MergedColumn MergedColumn
        {
            // The cast throws if the attached model is not a MergedColumn.
            get { return (MergedColumn) Model; }
        }

        #region Diagram Members

        /// <summary>
        /// Gets or sets the view model of the parent diagram host.
        /// </summary>
        /// <value>The diagram host view model.</value>
        [XmlElement]
        public vmLmnt DiagramHostViewModel
        {
            get { return _diagramHostViewModel; }
            set
            {
                // Assigning the same value returns early, so PropertyChanged is raised only on an
                // actual change.
                if (_diagramHostViewModel == value)
                    return;

                _diagramHostViewModel = value;
                RaisePropertyChanged ("DiagramHostViewModel");
            }
        }

        #endregion

        public override void AttachModel (Column model, bool attachOwningThread)
        {
            base.AttachModel (model, attachOwningThread);

            // A null model keeps whatever host view model is already present.
            if (model == null)
                return;

            // An existing host is kept; only a missing one gets the default 20 by 20 box at (100,
            // 100). The field is set directly, so no change notification is raised.
            if (_diagramHostViewModel == null)
            {
                // Create diagram host view model
                _diagramHostViewModel = new vmLmnt {Top = 100, Left = 100, Width = 20, Height = 20};
            }
        }

        /// <summary>
        /// Always false, so the duplicate command stays disabled for merged columns.
        /// </summary>
        protected override bool DuplicateCommnand_CanExecute (object o)
        {
            return false;
        }
    }
}
