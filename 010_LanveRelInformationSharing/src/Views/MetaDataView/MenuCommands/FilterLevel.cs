/*
 * Supplies the filter input for the Filter menu command when a level is selected. It returns the
 * level selection's descendants slicer, or null for any other selection type.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Runtime.AES.Host;

    public class FilterLevel : Filter
    {
        /// <summary>
        /// The key of the command that filters by the selected level
        /// </summary>
        public const string _Key = "DX_Menu_FilterLevel";

        internal FilterLevel(Environment env, CustomTree tree)
            : base(env, tree, _Key)
        {
        }

        protected override object GetInput(ISelectionFilter filter)
        {
            if (!(filter is LevelSelectionFilter))
            {
                return null;
            }

            // The level selection's descendants slicer is returned directly, with no wrapping.
            return (filter as LevelSelectionFilter).DescendantsSlicer;
        }
    }
}
