/*
 * Turns a members widget's member list into widget data. The widget's MetadataItem acts as the
 * column header, and each member becomes one string row. Every output form returns empty when
 * MetadataItem is null or empty.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;

namespace Prism.StudioModel
{
    public class MemberListDataModel : WidgetDataModel
    {
        public MemberListDataModel(PrismWidget widget) : base(widget) { }

        protected override void FillDataTable(DataTable dtable)
        {
            PrismMembersWidget widget = (PrismMembersWidget)Widget;
            string metadataItem;
            if (string.IsNullOrEmpty(metadataItem = widget.MetadataItem))
                return;

            // One string column named after the metadata item, with one row per member in Members
            // order.
            dtable.Columns.Add(new DataColumn(metadataItem, typeof(string)));
            foreach (string member in widget.Members)
            {
                dtable.Rows.Add(new object[] { member });
            }
        }

        protected override void WriteCSV_core(TextWriter writer, CSVSettings settings)
        {
            PrismMembersWidget widget = (PrismMembersWidget)Widget;
            string metadataItem;
            if (string.IsNullOrEmpty(metadataItem = widget.MetadataItem))
                return;

            // The header is written only when WriteMetadata is set. Every member, including the
            // last, is followed by RowSeparator, so members a and b give a, separator, b,
            // separator.
            if (settings.WriteMetadata)
                writer.WriteLine(metadataItem);
            foreach (string member in widget.Members)
            {
                writer.Write(member);
                writer.Write(settings.RowSeparator);
            }
        }

        protected override IEnumerable<WidgetDataItem> AsEnumerable_core()
        {
            PrismMembersWidget widget = (PrismMembersWidget)Widget;
            string metadataItem;
            if (string.IsNullOrEmpty(metadataItem = widget.MetadataItem))
                return Enumerable.Empty<WidgetDataItem>();

            var first = new[] { new WidgetDataItem(WidgetDateItemType.Metadata, typeof(string), metadataItem) };
            var resultSet = widget.Members.Select(m => new WidgetDataItem(WidgetDateItemType.Data, typeof(string), m));

            // Select and Union are deferred, so Members is read only when the caller enumerates.
            // Union keeps the header first, and since WidgetDataItem compares by reference, it
            // drops no items.
            return first.Union(resultSet);
        }
    }
}
