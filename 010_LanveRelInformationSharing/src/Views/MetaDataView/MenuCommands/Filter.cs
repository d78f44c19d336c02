namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using System.Windows.Forms;

    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSharing.Views.SlicerView;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using Prism.Runtime.AES.Host;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Common;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using LanveRel.InformationSourceManager.Cache;
    using Prism.Runtime.Common.Interfaces;

    /// <summary>
    /// Provides menu functionality to filter the metonomic hierarchy.
    /// </summary>
    public abstract class Filter : CustomTreeMenuItem
    {
        /// <summary>
        /// Holds the <see cref="Environment"/>.
        /// </summary>
        private Environment _env;

        /// <summary>
        /// Holds the reference to the <see cref="CustomTree"/>.
        /// </summary>
        protected CustomTree _tree;

        /// <summary>
        /// Gets the input object.
        /// </summary>
        /// <param name="filter">The <see cref="ISelectionFilter"/>.</param>
        /// <returns>The input object or <c>null</c> if no object could be created.</returns>
        protected abstract object GetInput(ISelectionFilter filter);

        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="Filter"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Environment"/>.</param>
        /// <param name="tree">The <see cref="CustomTree"/>.</param>
        /// <param name="key">The key of the menuitem.</param>
        internal Filter(Environment env, CustomTree tree, string key) :
            this(env, tree, key, "New &Filter...")
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Filter"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Environment"/>.</param>
        /// <param name="tree">The <see cref="CustomTree"/>.</param>
        /// <param name="caption">The caption</param>
        /// <param name="key">The key of the menuitem.</param>
        internal Filter(Environment env, CustomTree tree, string key, string caption) :
            base(caption, null, key)
        {
            // Both the environment and the tree are required; a missing one fails at construction.
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(tree, "tree");
            _tree = tree;
            _env = env;
        }

        #endregion internal interface

        #region public overrides

        /// <summary>
        /// Executes the menu command.
        /// </summary>
        /// <param name="tree">The <see cref="CustomTree"/>.</param>
        /// <param name="filter">The <see cref="ISelectionFilter"/>.</param>
        /// <param name="selection">The <see cref="CustomSelectedNodes"/>.</param>
        public override void Execute(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            // A null input means the selection cannot be filtered, so no dialog opens.
            object input = GetInput(filter);
            if (input == null)
            {
                return;
            }

            SlicerViewArgs args = null;
            string slicerName = null;
            if (input is IAssignableWrapper)
            {
                IAssignableWrapper awrap = input as IAssignableWrapper;

                // Wrapped inputs are deep-cloned so edits in the dialog do not change the source
                // object.
                args = new SlicerViewArgs(awrap.DeepClone());
                if (input is Set)
                {
                    slicerName = (input as Set).Caption;
                }
            }
            else if (input is ISlicer)
            {
                ISlicer slicer = input as ISlicer;

                // A slicer is passed directly, without a clone.
                args = new SlicerViewArgs(slicer);
                slicerName = slicer.Caption;
            }

            // If the input is neither a wrapper nor a slicer, args stays null and the lines below
            // fail.
            if (!string.IsNullOrEmpty(slicerName))
            {
                // The default dialog title is kept when the input has no caption.
                args.Title = "Filter Members from '" + slicerName + "'";
            }
            args.BeforeOkHandler = new CancelableSetEventHandler(BeforeOk);
            _env.FrameManager.ShowFloatingModal(typeof(SlicerAESView), new object[] { args });
        }

        #endregion public overrides

        #region private

        /// <summary>
        /// Validates and saves the set before the dialog closes; setting e.Cancel keeps the dialog
        /// open.
        /// </summary>
        private void BeforeOk(Set s, CancelableEventArgs e)
        {
            // An unnamed set cannot be saved.
            if (string.IsNullOrEmpty(s.Caption))
            {
                e.Cancel = true;
                _env.FrameManager.ShowErrorMessageBox("Name must be not be empty.", "Save Filter", MessageBoxButtons.OK);
                return;
            }
            // Names must be unique among sets of the same dimensionality, ignoring case.
            SetCollection sets = MetadataCache.Instance.GetSets(s.Dimensionality);
            for (int i = 0; i < sets.Count; i++)
            {
                if (sets[i].Caption.Equals(s.Caption, System.StringComparison.OrdinalIgnoreCase))
                {
                    // A match on the set's own unique ID is an update of the same set, not a
                    // clash.
                    if (sets[i].UniqueID != s.UniqueID)
                    {
                        // Cancel is set before asking, so choosing No keeps the dialog open.
                        e.Cancel = true;
                        if (_env.FrameManager.ShowWarningMessageBox(
                            "There is already a filter with the same name. " + System.Environment.NewLine + System.Environment.NewLine +
                            "Replace existing filter?", "Save Filter", MessageBoxButtons.YesNo) == DialogResult.Yes)
                        {
                            // Yes removes the existing set and continues to the save; the cancel
                            // set above is overwritten by the save result.
                            MetadataCache.Instance.RemoveSet(s.DataSource.Tag, s.Dimensionality.UniqueName, s.Caption);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
            }
            // The dialog stays open if the cache update fails.
            e.Cancel = !MetadataCache.Instance.UpdateObject((IModifiable)s, s.Dimensionality.UniqueName, s.Dimensionality.ParentDataSource.Tag, false);
        }

        #endregion private
    }
}
