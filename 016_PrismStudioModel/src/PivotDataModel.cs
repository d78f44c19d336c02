/*
 * Exports a pivot grid as widget data through one row-by-row walk, Enumerate, which reports header
 * fields, cell values and row ends to three callbacks. Each output form plugs in its own
 * callbacks: table columns and rows, separated CSV text, or a flat list of metadata and data
 * items. GetUnderlyingPivot returns the widget's pivot document and can be overridden to supply
 * another grid.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LanveRel.InformationSharing.Documents;

namespace Prism.StudioModel
{
    public partial class PivotDataModel : WidgetDataModel
    {
        private bool _loaded;

        public PivotDataModel(PrismWidget widget) : base(widget) { }

        protected virtual GridDocument GetUnderlyingPivot()
        {
            return (PivotDocument)Widget.UnderlyingModel;
        }

        protected override void FillDataTable(DataTable dtable)
        {
            // The row-end callback commits the values gathered since its previous call and starts
            // a new list; on its first call there is nothing to commit.
            List<object> rowData = null;

            Enumerate(false,
                (f, isLast) => {
                    dtable.Columns.Add(new DataColumn(f, typeof(object)));
                },
                (v, isLast) => {
                    rowData.Add(v);
                },
                () => {
                    if (rowData != null)
                        dtable.Rows.Add(rowData.ToArray());
                    rowData = new List<object>();
                });
        }

        protected override void WriteCSV_core(TextWriter writer, CSVSettings settings)
        {
            if (!settings.WriteMetadata)
                throw new NotImplementedException("Writing Pivot CSV without metadata is currently not supported.");

            // When the separator contains a comma, commas are removed from header fields and
            // values are wrapped in double quotes. A null field or value writes nothing but still
            // gets its separator.
            bool removeCommas = settings.ColumnSeparator.Contains(',');
            // A separator follows every column except the last; for example, a, b, c with ";"
            // gives a;b;c.
            Action<bool> writeEndOfColumn = (isLast) => { if (! isLast) writer.Write(settings.ColumnSeparator); };

            Enumerate(settings.WriteMaskedValues,
                (f, isLast) => {
                    if (f != null)
                    {
                        if (removeCommas)
                            f = f.RemoveAll(',');
                        
                        writer.Write(f);
                    }
                    
                    writeEndOfColumn(isLast);
                },
                (v, isLast) => {
                    if (v != null)
                    {
                        if (removeCommas)
                            v = "\"" + v + "\"";

                        writer.Write(v);
                    }
                    
                    writeEndOfColumn(isLast);
                }, 
                () => writer.Write(settings.RowSeparator));
        }

        protected override IEnumerable<WidgetDataItem> AsEnumerable_core()
        {
            List<WidgetDataItem> items = new List<WidgetDataItem>();

            // Null header fields are skipped but every value is kept. A null value is typed
            // object, and the others take their runtime type. Row ends add nothing, so rows are
            // not delimited in the list.
            Enumerate(false, 
                (f, isLast) => {
                    if (f != null)
                        items.Add(new WidgetDataItem(WidgetDateItemType.Metadata, typeof(string), f));
                },
                (v, isLast) => {
                    Type vType = typeof(object);
                    if (v != null)
                        vType = v.GetType();

                    items.Add(new WidgetDataItem(WidgetDateItemType.Data, vType, v));
                }, 
                () => {
                });

            return items.AsEnumerable();
        }
    }
}
