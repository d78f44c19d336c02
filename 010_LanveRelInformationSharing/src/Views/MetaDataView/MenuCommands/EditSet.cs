/*
 * Edits the set selected in the data explorer tree, either by focusing it in an open question
 * design or through a modal slicer editor. Execute first looks for an open slicer document under
 * the set's original unique ID. If that document sits in a page of a Prism document, the element
 * gets focus and its document and environment are brought forward. Otherwise a cloned set's slicer
 * opens in a modal slicer view. On OK, BeforeOk copies the edited slicer into _editedSet, stores
 * it in the metadata cache and jumps to its tree node.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Documents.Slicers;
    using LanveRel.InformationSharing.Views.MetaDataView.Nodes;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSharing.Views.SlicerView;
    using LanveRel.InformationSourceManager.Cache;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using Prism.Runtime.AES;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common;
    using Prism.Runtime.Common.Resources;

    public class EditSet : CustomTreeMenuItem
    {
        public const string _Key = "DX_Menu_EditSet";

        public const string _ImageKey = "InformationSharing.Commands.edit_set.png";       

        /// <summary>
        /// The environment that the selected nodes are living into
        /// </summary>
        private Environment _env;

        /// <summary>
        /// The DataExplorer, where this menu item belongs
        /// </summary>
        private DataExplorer _dexplorer;

        /// <summary>
        /// The set being edited
        /// </summary>
        private Set _editedSet;


        internal EditSet(DataExplorer dexplorer, Environment env)
            : base("E&dit...", ResourceExtractor.GetImage(_ImageKey), _Key)
        {
            if (env == null)
            {
                throw Exceptions.NullReference("env");
            }

            _dexplorer = dexplorer;
            _env = env;
        }

        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            // Cleared on every run so that a set from an earlier invocation is not carried over
            // into this one.
            _editedSet = null;

            if (!(filter is SetSelectionFilter))
            {
                return;
            }

            if (selection.Count != 1)
            {
                return;
            }
            
            SetNode sn = selection[0] as SetNode;

            // The open document is looked up by the original set's unique ID, not by the clone's.
            SlicerDocument slicerDoc = ApplicationInstance.Instance.GetDocument(sn.GetOriginalSet().UniqueID) as SlicerDocument;

            if (slicerDoc != null)// Is this a Set ?
            {
                PageDocument pageDoc = slicerDoc.Parent as PageDocument;
                if (pageDoc != null)
                {
                    PrismDocument root = pageDoc.Root as PrismDocument;
                    if (root != null)
                    {
                        // it is now surely a Set and it is open in the question design

                        slicerDoc.CreateContextCommand("Element_GiveFocus").Execute();
                        // Activation and showing happen only when the owning document or
                        // environment is not already the active one.
                        if (root.GetEnvironment().IntelliContext.ActiveEnvDocument != root)
                        {
                            root.Activate();
                        }                        
                        if (ApplicationInstance.Instance.ActiveEnvironment != root.GetEnvironment())
                        {
                            root.GetEnvironment().Show();
                        }

                        return;
                    }
                }
            }

            // it is a regular set
            SlicerViewArgs args = new SlicerViewArgs();
            args.SlicerToEdit = sn.GetClonedSet().Slicer;

            args.BeforeOkHandler = this.BeforeOk;

            _editedSet = sn.GetClonedSet();
            // For example, a set captioned "Top Sellers" in a dimension captioned "Product" gives
            // the title "Top Sellers from Product Dimension".
            args.Title = _editedSet.Caption + " from " + _editedSet.Dimensionality.Caption + " Dimension";

            _env.FrameManager.ShowFloatingModal(typeof(SlicerAESView), new object[] { args });
        }

        /// <summary>
        /// Runs when the slicer editor is confirmed. e.Cancel is set to the negation of the cache
        /// update result, so a failed update cancels the OK.
        /// </summary>
        void BeforeOk(Set s, CancelableEventArgs e)
        {
            _editedSet.Update(s.Slicer);
            _editedSet.Caption = s.Slicer.Caption;                      

            // Turns off the explorer's automatic jump to added repository nodes during the update;
            // the explicit JumpTo below positions the tree instead.
            _dexplorer.JumpWhenAddingRepositoryNodes = false; // when editing do not Jump to New
            e.Cancel = !MetadataCache.Instance.UpdateObject(_editedSet, _editedSet.Dimensionality.UniqueName, _editedSet.Dimensionality.ParentDataSource.Tag, false);
            _dexplorer.JumpWhenAddingRepositoryNodes = false;

            // The node is looked up by dimension caption and the set's new caption, which may have
            // changed in the editor.
            CustomTreeNode newnode = _dexplorer.GetSetNode(_editedSet.Dimensionality.Caption, _editedSet.Caption);
            if (newnode != null)
            {
                _dexplorer.Tree.JumpTo(newnode, ShowNodeType.ExpandIfNeeded);
            }
        }
    }
}
