/*
 * Builds context-menu entries that aggregate a Set and hand the resulting calculated member to a
 * CMHandler. CreateItems adds a title label, then one AggregateItem for each aggregation that
 * CMTools.ForEachSupportedAggregation reports for the set's dimensionality. All of those items
 * share the same set, sibling names and handler. Each item's caption, tooltip, image and key come
 * from static lookups on the aggregation type alone. The constructor only stores its inputs. The
 * aggregation itself runs later, inside ExecutionBody, through CMTools.Aggregate.
 */
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using LanveRel.IntelliAppServices.iMenu.Items.Metadata;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices.iMenu.Resources;
using Prism.Runtime.Common.Menus;
using System.Drawing;
using System.Collections.Generic;
using Prism.Runtime.Base.Online;

namespace LanveRel.IntelliAppServices.iMenu.Items.Actions
{
    public class AggregateItem : iItem
    {
        /// <summary>
        /// Set the aggregation runs over. The main constructor rejects null, so every instance
        /// holds one.
        /// </summary>
        private Set _set;
        private CMHandler _resultHandler;
        /// <summary>
        /// Result of the most recent execution, replaced on every run. It is null when
        /// CMTools.Aggregate produced nothing.
        /// </summary>
        private Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember _result;
        private AggregationTypes _aggType;
        /// <summary>
        /// Passed unchanged to CMTools.Aggregate at execution time. Nothing here checks it for
        /// null.
        /// </summary>
        private IEnumerable<string> _siblings;

        /// <summary>
        /// Reads parent.Set before any argument check, so a null parent throws
        /// NullReferenceException. A null Set from the parent is then rejected by the main
        /// constructor.
        /// </summary>
        public AggregateItem(SetItem parent, Environment env, AggregationTypes aggType, IEnumerable<string> siblings)
            : this(parent.Set, env, aggType, siblings)
        {

        }
        /// <summary>
        /// With no handler, executing still computes and stores the aggregation, but nothing
        /// receives it.
        /// </summary>
        public AggregateItem(Set set, Environment env, AggregationTypes aggType, IEnumerable<string> siblings) :
            this(set, env, aggType, siblings, null)
        {

        }
        public AggregateItem(SetItem parent, Environment env, AggregationTypes aggType, IEnumerable<string> siblings, CMHandler resultHandler)
            : this(parent.Set, env, aggType, siblings, resultHandler)
        {

        }
        public AggregateItem(Set set, Environment env, AggregationTypes aggType, IEnumerable<string> siblings, CMHandler resultHandler)
            : base(env, GetCaption(aggType), AggregateItem.GetKey(aggType))
        {
            PrismNullArgumentException.VerifyNotNull(set, "set");

            _aggType = aggType;
            _resultHandler = resultHandler;

            _set = set;
            this.Tooltip = GetTooltip(aggType);
            this.Image = GetImage(aggType);

            _siblings = siblings;
        }

        //
        // Methods
        //
        public static string GetKey(AggregationTypes aggType)
        {
            return aggType.ToString();
        }
        public static Image GetImage(AggregationTypes aggType)
        {
            return ISImages.GetAggregationImageSmall(aggType);
        }
        public static string GetCaption(AggregationTypes aggType)
        {
            switch (aggType)
            {
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Avg:
                    return Resources.Aggregations.Avg_Caption;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Count:
                    return Resources.Aggregations.Count_Caption;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.DistinctCount:
                    return Resources.Aggregations.DistinctCount_Caption;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Max:
                    return Resources.Aggregations.Max_Caption;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Min:
                    return Resources.Aggregations.Min_Caption;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Sum:
                    return Resources.Aggregations.Sum_Caption;
            }

            // Any aggregation value outside the six cases gets an empty caption rather than an
            // exception.
            return string.Empty;
        }
        public static string GetTooltip(AggregationTypes aggType)
        {
            switch (aggType)
            {
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Avg:
                    return Resources.Aggregations.Avg_Tooltip;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Count:
                    return Resources.Aggregations.Count_Tooltip;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.DistinctCount:
                    return Resources.Aggregations.DistinctCount_Tooltip;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Max:
                    return Resources.Aggregations.Max_Tooltip;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Min:
                    return Resources.Aggregations.Min_Tooltip;
                case Prism.Libraries.QuestionComposition.Data.AggregationTypes.Sum:
                    return Resources.Aggregations.Sum_Tooltip;
            }

            // As with captions, an unlisted aggregation type gets an empty tooltip.
            return string.Empty;
        }
        /// <summary>
        /// The title label is always at index 0. The aggregation items follow in the order
        /// ForEachSupportedAggregation calls back.
        /// </summary>
        public static PrismCustomContextMenuItems CreateItems(Set set, Environment env, IEnumerable<string> siblings, CMHandler resultHandler, string title)
        {

            PrismNullArgumentException.VerifyNotNull(set, "set");
            // Dimensionality is required because it drives which aggregations are offered.
            PrismNullArgumentException.VerifyNotNull(set.Dimensionality, "set.Dimensionality");
            PrismNullArgumentException.VerifyNotNull(env, "env");

            PrismCustomContextMenuItems output = new PrismCustomContextMenuItems();
            output.Add(new PrismLabelItem(title));
            CMTools.ForEachSupportedAggregation(set.Dimensionality, delegate(IDimension d, AggregationTypes agg)
            {
                // The dimension passed to the callback is not used; only the aggregation type
                // shapes each item.
                output.Add(new AggregateItem(set, env, agg, siblings, resultHandler));
            });

            return output;
        }
        protected override void ExecutionBody()
        {
            _result = CMTools.Aggregate(_set, _aggType, _siblings);

            // When Aggregate returns null the condition is false and the error is reported. If
            // Assert returns false, the method leaves before the handler, so the handler never
            // receives null through this path.
            if (!ErrorReporting.Assert(_result != null, "AggregateItem", "ExecutionBody",
                "Error creating Aggregation over Set")) return;

            if (_resultHandler != null)
                _resultHandler(_result);
        }
    }
}
