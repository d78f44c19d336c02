/*
 * Builds a total calculation from the sets selected in the data explorer tree. This is the
 * set-specific step of the Aggregate menu command. Only the first selected set is aggregated,
 * through its slicer. The formula's participating set then takes on that set's unique ID and
 * last-modified time.
 */
namespace LanveRel.InformationSharing.Views.MetaDataView.MenuCommands
{
    using LanveRel.InformationSharing.Views.MetaDataView.SelectionFilters;
    using LanveRel.InformationSourceManager.Tools;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Runtime.AES.Host;

    public class CreateSetsTotal : Aggregate
    {
        public const string _Key = "DX_Menu_CreateSetsTotal";

        internal CreateSetsTotal(Environment env, DataExplorer dataExplorer)
            : base(env, dataExplorer, _Key)
        {
        }

        protected override CalculatedMember CreateAggregation(AggregationTypes type, string captionPostfix)
        {
            if (!(_dataExplorer.Tree.SelectionFilter is SetSelectionFilter))
            {
                return null;
            }

            Prism.Libraries.QuestionComposition.Data.Sets.SetCollection cloned = (_dataExplorer.Tree.SelectionFilter as SetSelectionFilter).ClonedSets;

            if ((cloned == null) || (cloned.IsEmpty))
            {
                return null;
            }

            string cp = captionPostfix + " " + cloned[0].Caption;

            CalculatedMember aggregate = cloned[0].Slicer.Aggregate(type, cp);
            
            // Copies the selected set's unique ID and last-modified time onto the formula's first
            // participating set. This links the calculation to that set rather than only to its
            // slicer.
            aggregate.Formula.ParticipatingSets[0].UpdateId(cloned[0].UniqueID);
            (aggregate.Formula.ParticipatingSets[0] as Prism.Runtime.Common.Interfaces.IModifiable).LastModified = cloned[0].LastModified;

            return aggregate;
        }
    }
}
