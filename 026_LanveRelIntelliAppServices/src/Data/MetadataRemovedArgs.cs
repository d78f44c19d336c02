/*
 * Describes items removed from widget data: the removed panel items and the index they started at;
 * a null items sequence is rejected on construction.
 */
using System.Collections.Generic;

using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data
{
    public class MetadataRemovedArgs : MetadataChangedArgs
    {
        public MetadataRemovedArgs(WidgetData data, int startindex, IEnumerable<DataPanelItem> items)
            : base(data)
        {
            PrismNullArgumentException.VerifyNotNull(items, nameof(items));
            Items = items;
            StartIndex = startindex;
        }

        /// <summary>
        /// Internal shortcut that leaves the widget data null; the items check still runs.
        /// </summary>
        internal MetadataRemovedArgs(int startindex, IEnumerable<DataPanelItem> items)
            : this(null, startindex, items) { }

        public int StartIndex { get; private set; }
        public IEnumerable<DataPanelItem> Items { get; private set; }
    }
}
