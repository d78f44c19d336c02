/*
 * Context-menu item that pairs one AggregationTypes value with its caption; the value is fixed at
 * construction and exposed read-only through AggregationType.
 */
using Prism.Runtime.Common.Menus;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.Tools.MetadataMenu
{
    public class AggregationItem : PrismContextMenuItem
    {
        AggregationTypes _aggType;


        public AggregationItem(AggregationTypes aggType, string caption)
            : base(caption)
        {
            _aggType = aggType;
        }

        public AggregationTypes AggregationType
        {
            get { return _aggType; }
        }
    }
}
