/*
 * Exposes a gauge's single number as widget data: the first entry of the indicator's Values,
 * paired with the caption of the first assignable item in its ValueScopes. The table, item-list
 * and CSV forms all build on that pair, and each yields nothing when either part is absent.
 */
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace Prism.StudioModel
{
    public class GaugeDataModel : WidgetDataModel
    {
        public GaugeDataModel(PrismWidget widget) : base(widget) { }

        /// <summary>
        /// Null when Values is null or empty, otherwise its first entry; for example, Values {42.5,
        /// 7} gives 42.5.
        /// </summary>
        public double? Value
        {
            get
            {
                var indicator = Widget.UnderlyingModel as IndicatorDocument;
                if (indicator.IndicatorElement.Values == null || indicator.IndicatorElement.Values.Length == 0)
                    return null;
                
                return indicator.IndicatorElement.Values[0];
            }
        }

        protected override void FillDataTable(DataTable dtable)
        {
            IndicatorDocument indicator = Widget.UnderlyingModel as IndicatorDocument;
            // Adds nothing when the underlying model is not an IndicatorDocument, has no
            // ValueScopes, has no IAssignable among them, or has no values; the table then has no
            // columns.
            if (indicator == null || indicator.ValueScopes == null || (indicator.ValueScopes.Values.OfType<IAssignable>().FirstOrDefault()) == null)
                return;

            if (indicator.IndicatorElement.Values == null || indicator.IndicatorElement.Values.Length == 0)
                return;

            double value = indicator.IndicatorElement.Values[0];
            // One double column named after the caption, and one row holding the value.
            dtable.Columns.Add(new DataColumn(AssignableTools.GetCaption(indicator.ValueScopes.Values.OfType<IAssignable>().First()), typeof(double)));
            dtable.Rows.Add(new object[] { value });
        }

        protected override void WriteCSV_core(TextWriter writer, CSVSettings settings)
        {
            // Calls the public AsEnumerable, which re-enters the syncroot that WriteCSV already
            // holds on this thread. The first item is the caption and the last is the value.
            var resultSet = AsEnumerable();
            
            var mdItem = resultSet.FirstOrDefault();
            var valueItem = resultSet.LastOrDefault();

            // Output is the caption line then the value line, whatever the settings; an empty
            // result writes nothing.
            if (mdItem != null && mdItem.Value != null)
                writer.WriteLine(mdItem.Value);

            if (valueItem != null && valueItem.Value != null)
                writer.WriteLine(valueItem.Value);
        }

        protected override IEnumerable<WidgetDataItem> AsEnumerable_core()
        {
            IndicatorDocument indicator = Widget.UnderlyingModel as IndicatorDocument;
            if (indicator == null || indicator.ValueScopes == null || (indicator.ValueScopes.Values.OfType<IAssignable>().FirstOrDefault()) == null)
                return Enumerable.Empty<WidgetDataItem>();

            if (indicator.IndicatorElement.Values == null || indicator.IndicatorElement.Values.Length == 0)
                return Enumerable.Empty<WidgetDataItem>();

            double value = indicator.IndicatorElement.Values[0];
            string mdItem = AssignableTools.GetCaption(indicator.ValueScopes.Values.OfType<IAssignable>().First());

            // Metadata first, then data; WriteCSV_core above relies on this order.
            return new WidgetDataItem[]
            {
                new WidgetDataItem(WidgetDateItemType.Metadata, typeof(string), mdItem),
                new WidgetDataItem(WidgetDateItemType.Data, typeof(double), value)
            };
        }
    }
}
