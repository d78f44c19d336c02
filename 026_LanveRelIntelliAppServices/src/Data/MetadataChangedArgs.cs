/*
 * Event argument types for metadata changes. The base holds the affected WidgetData, which stays
 * null when the internal parameterless constructor is used. The selection variant adds where the
 * change came from and whether the selection was cleared or changed. The rename variant adds the
 * renamed item.
 */
using System;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.Exceptions;


namespace LanveRel.IntelliAppServices.Data
{
    public class MetadataChangedArgs : EventArgs
    {
        public MetadataChangedArgs(WidgetData data)
        {
            WidgetData = data;
        }

        /// <summary>
        /// Internal shorthand that leaves WidgetData null; the setter is internal, so it can be
        /// filled in later inside this assembly.
        /// </summary>
        internal MetadataChangedArgs()
            : this(null)
        {
        }

        public WidgetData WidgetData { get; internal set; }
    }

    public class SelectionChangedArgs : MetadataChangedArgs
    {
        public SelectionChangedArgs(WidgetData data, SelectionChangedSources source, SelectionChangedTypes change)
            : base(data)
        {
            Change = change;
            Source = source;
        }

        public enum SelectionChangedTypes : byte
        {
            Cleared,
            Changed
        }

        public SelectionChangedSources Source { get; private set; }
        public SelectionChangedTypes Change { get; private set; }
    }

    public class ItemRenamedArgs : MetadataChangedArgs
    {
        public ItemRenamedArgs(WidgetData data, DataPanelItem item)
            : base(data)
        {
            // The item is checked for null before it is stored.
            PrismNullArgumentException.VerifyNotNull(item, "item");
            Item = item;
        }

        public DataPanelItem Item { get; private set; }
    }
}
