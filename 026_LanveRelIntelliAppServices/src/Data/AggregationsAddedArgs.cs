/*
 * Carries a set item and the aggregations added to it, along with the widget data passed to
 * MetadataChangedArgs. The constructor rejects a null item or a null aggregation collection.
 */
using LanveRel.IntelliAppServices.Data.Panels.Items;
using System.Collections.Generic;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data
{
    public class AggregationsAddedArgs : MetadataChangedArgs
    {
        public AggregationsAddedArgs(WidgetData data, SetItem item, IEnumerable<AggregationBase> aggregations)
            : base(data)
        {
            PrismNullArgumentException.VerifyNotNull(item, "item");
            PrismNullArgumentException.VerifyNotNull(aggregations, "aggregations");
            this.Item = item;
            this.Aggregations = aggregations;
        }

        /// <summary>
        /// Both properties have private setters, so they cannot change after the constructor has
        /// run.
        /// </summary>
        public SetItem Item { get; private set; }
        public IEnumerable<AggregationBase> Aggregations { get; private set; }
    }
}
