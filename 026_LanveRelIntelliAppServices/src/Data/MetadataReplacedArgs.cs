/*
 * Describes one panel item replaced by another in widget data; both the previous and the new item
 * must be non-null.
 */
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.IntelliAppServices.Data
{
    public class MetadataReplacedArgs : MetadataChangedArgs
    {
        public MetadataReplacedArgs(WidgetData data, DataPanelItem a, DataPanelItem b)
            : base(data)
        {
            PrismNullArgumentException.VerifyNotNull(a, nameof(a));
            PrismNullArgumentException.VerifyNotNull(b, nameof(b));
            PreviousItem = a;
            NewItem = b;
        }

        /// <summary>
        /// Internal shortcut passing null widget data; both item checks still run.
        /// </summary>
        internal MetadataReplacedArgs(DataPanelItem a, DataPanelItem b)
            : this(null, a, b) { }

        public DataPanelItem PreviousItem { get; private set; }
        public DataPanelItem NewItem { get; private set; }
    }
}
