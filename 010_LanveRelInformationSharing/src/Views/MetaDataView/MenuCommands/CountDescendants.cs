namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using System;

    using LanveRel.Visualization.CustomControls.CustomTree;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Sets;
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.IntelliAppServices.Tools;
    using Prism.Runtime.Common.Collections;
    /// <summary>
    /// Provides menu functionality to count the members of the selected level's dimension as a measure.
    /// </summary>
    public class CountDescendants : CountAsMeasure
    {
        #region public interface

        /// <summary>
        /// Gets the key used for menu customization.
        /// </summary>
        public const string _Key = "DX_Menu_CountDescendants";

        #endregion public interface
        #region internal interface

        /// <summary>
        /// Initializes a new instance of the <see cref="CountDescendants"/> class.
        /// </summary>
        /// <param name="env">The <see cref="Prism.Runtime.AES.Host.Environment"/>.</param>
        /// <param name="dataExplorer">The <see cref="DataExplorer"/>.</param>
        internal CountDescendants(Prism.Runtime.AES.Host.Environment env, DataExplorer dataExplorer) :
            base(env, dataExplorer, _Key)
        {
            // This item follows the preceding item within the same menu group.
            IsFirstInGroup = false;
        }

        #endregion internal interface

        #region protected overrides

        /// <summary>
        /// Creates the <see cref="Aggregate"/>.
        /// </summary>
        /// <param name="tree">The <see cref="CustomTree"/>.</param>
        /// <param name="filter">The <see cref="ISelectionFilter"/>.</param>
        /// <param name="selection">The <see cref="CustomSelectedNodes"/>.</param>
        /// <returns>The <see cref="Aggregate"/> or <c>null</c> if no Aggregate could be created.</returns>
        protected override CalculatedMember CreateAggregation(CustomTree tree, ISelectionFilter filter, CustomSelectedNodes selection)
        {
            // This command applies only when a level is selected; it then counts the members of
            // the level's whole dimension, not just that level.
            if (!(_dataExplorer.Tree.SelectionFilter is LevelSelectionFilter))
            {
                return null;
            }
            if (_dataExplorer.Tree.SelectionFilter.GeneratedSelection == null)
            {
                return null;
            }
            // The count is bound to the first measure dimension, so a source with none cannot host
            // the new measure.
            if (_dataExplorer.ActiveDatasource.DataSource.MeasureDimensions.Count == 0)
            {
                return null;
            }

            // The set covers all members of the parent dimension, and its dimensionality supplies
            // the short caption used in "Count ...".
            Set set = SetTools.CreateAllMembersSet((_dataExplorer.Tree.SelectionFilter as LevelSelectionFilter).Level.ParentDimension);
            // Create count expression
            CalculatedMember member = set.Count(
                _dataExplorer.ActiveDatasource.DataSource.MeasureDimensions[0], 
                "Count " + MetadataCaptions.ResolveShortDimensionCaption(set.Dimensionality));

            // May be null if the set cannot build a count; the caller treats null as nothing
            // created.
            return member;
        }

        #endregion protected overrides
    }
}
