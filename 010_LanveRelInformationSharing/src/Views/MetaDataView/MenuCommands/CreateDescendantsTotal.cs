/*
 * Builds a total calculation over the descendants of the level selected in the data explorer tree.
 * This is the level-specific step of the Aggregate menu command. The base class supplies the
 * aggregation type and caption postfix, and receives back the calculated member, or null when the
 * current selection cannot be totalled.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Tools;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
    using Prism.Runtime.AES.Host;

    public class CreateDescendantsTotal : Aggregate
    {
        public const string _Key = "DX_Menu_CreateDescendantsTotal";

        internal CreateDescendantsTotal(Environment env, DataExplorer dataExplorer)
            : base(env, dataExplorer, _Key)
        {
        }

        protected override CalculatedMember CreateAggregation(AggregationTypes type, string captionPostfix)
        {
            // Only a level selection carries a descendants slicer, so any other selection type
            // yields null and no calculation.
            if (!(_dataExplorer.Tree.SelectionFilter is LevelSelectionFilter))
            {
                return null;
            }

            if (_dataExplorer.Tree.SelectionFilter.GeneratedSelection == null)
            {
                return null;
            }

            DescendantsSlicer levelSlicer = (_dataExplorer.Tree.SelectionFilter as LevelSelectionFilter).DescendantsSlicer;            

            // The caption is the postfix, a space and the short dimension caption. For example,
            // postfix "Total" with a short caption "Time" gives "Total Time".
            string cp = captionPostfix + " " + MetadataCaptions.ResolveShortDimensionCaption(levelSlicer.Dimensionality);

            CalculatedMember aggregate = levelSlicer.Aggregate(type, cp);

            return aggregate;
        }
    }
}
