/*
 * Converts a desktop pivot document into a service pivot document, copying its panel layout,
 * measures, captions, subtotals and date formats, then its styling and page size. BeforeConvert
 * and AfterConvert bracket the service data with BeginLoad and EndLoad. ConvertData fills the
 * rows, columns, background and measures panels before captions, aggregations, formats and custom
 * captions are applied, because those later steps look items up in the filled panels. ConvertStyle
 * writes the style and options as JSON and derives the paged row count from the height left after
 * formatting and the title.
 */
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Newtonsoft.Json;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
using LanveRel.GridServices;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSourceManager.Tools;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Service.Migration
{
    public class PivotMigrator : WidgetMigratorBase<LanveRel.InformationSharing.Documents.PivotDocument, Prism.Service.PivotDocument>
    {
        protected override void BeforeConvert(
            LanveRel.InformationSharing.Documents.PivotDocument desktopWidget,
            Prism.Service.PivotDocument serviceWidget)
        {
            // Opens the load phase on the service data; AfterConvert closes it with the matching
            // EndLoad call.
            serviceWidget.Data.BeginLoad();
        }

        protected override void AfterConvert(
            LanveRel.InformationSharing.Documents.PivotDocument desktopWidget,
            Prism.Service.PivotDocument serviceWidget)
        {
            serviceWidget.Data.EndLoad();
        }

        protected override void ConvertData(
            LanveRel.InformationSharing.Documents.PivotDocument desktopWidget,
            Prism.Service.PivotDocument serviceWidget)
        {
            // hierarchies
            serviceWidget.Data.HierarchyManager.Hierarchies = 
                desktopWidget.GetWidgetData().HierarchyManager.Hierarchies.Clone();

            // rows

            var rowsPanel = serviceWidget.Data.Panels.Get<RowsPanel>();
            // Each desktop item is cloned with the target panel as its new host, and appended to
            // what the panel already holds.
            rowsPanel.AddRange(
                desktopWidget.Data.Panels["ROWS"].Items
                    .Select(item => item.Clone(rowsPanel)));

            // columns

            var columnsPanel = serviceWidget.Data.Panels.Get<ColumnsPanel>();
            columnsPanel.AddRange(
                desktopWidget.Data.Panels["COLUMNS"].Items
                .Select(item => item.Clone(columnsPanel)));

            // filters / background

            var bgPanel = serviceWidget.Data.Panels.Get<BgPanel>();
            bgPanel.AddRange(
                desktopWidget.Data.Panels["BG"].Items
                .Select(item => item.Clone(bgPanel)));

            // measures

            var measuresPanel = serviceWidget.Data.Panels.Get<MeasuresPanel>();
            // Unlike the other panels, the measures panel is cleared first, so only the desktop
            // measures end up in it.
            measuresPanel.Clear();
            measuresPanel.AddRange(
                desktopWidget.Data.Panels.Get<MeasuresPanel>()
                    .Select(item => item.Clone(measuresPanel)));
            // if there are currently no measures, atempt to salvage measures from the background data
            if (serviceWidget.Data.Panels["MEASURES"].IsEmpty)
            {
                // Searches the service background panel, which was filled above, so this fallback
                // sees the cloned desktop background items.
                var measuresAsFilter = serviceWidget.Data.Panels.Get<BgPanel>().Items.OfType<SetItem>()
                    .FirstOrDefault(s => s.IsMeasures);
                // Only a measures set with a null or empty owner is salvaged.
                if (measuresAsFilter != null &&
                    String.IsNullOrEmpty(measuresAsFilter.Set.Owner))
                {
                    // Takes the first member found in the first parameter's value list; if no
                    // member is there, nothing is added.
                    var selectedMeasure = measuresAsFilter.Set.Members.Parameters[0].Value.OfType<IMember>().FirstOrDefault();
                    if (selectedMeasure != null)
                    {
                        // if there is a measure selected in the background, clone it into measures panel
                        measuresPanel.Add(selectedMeasure.DeepClone(true));
                    }
                }
            }

            // Recomputes every item's caption from its assignable across all panels, which
            // replaces any caption carried over by cloning.
            foreach (var dataPanelItem in serviceWidget.Data.Panels.EnumerateAll())
                dataPanelItem.Caption = AssignableTools.GetCaption(dataPanelItem.Assignable);

            // total suppression (only in rows or columns)

            MapSubtotals(
                desktopWidget.Report.RowSets.OfType<Set>(),
                rowsPanel);
            // Subtotals are mapped only for row and column sets; background and measures items get
            // none.
            MapSubtotals(
                desktopWidget.Report.ColumnSets.OfType<Set>(),
                columnsPanel);

            // desktop date format
            if (desktopWidget.Report.Appearance.DateFormatInfo != null)
            {
                var allItems = serviceWidget.Data.Panels.EnumerateAll();
                // Each date-time item gets a mask for the level type of its last level, and a null
                // mask leaves the item unchanged.
                foreach (var setItem in allItems.OfType<SetItem>().Where(s => s.IsDateTime))
                {
                    var mask = desktopWidget.Report.Appearance.ToDataBoundDateTimeMask(setItem.Dimensionality.LastLevel.LevelType);
                    if (mask != null)
                        setItem.Formats.Add(new DateTimeMaskFormat(mask));
                }
            }

            //NOTE: must be after measures and all panel items have been initialized (as no changes to measures and panels should occur thereafter)
            var report = desktopWidget.Report;
            if (report.Appearance.CustomRangeCaptions.Count > 0)
            {
                // Any exception inside the loop ends the caption pass without an error, and
                // captions already set stay in place.
                try
                {
                    foreach (var kvp in report.Appearance.CustomRangeCaptions)
                    {
                        // A key that isn't found directly is retried in one of three ways below,
                        // chosen by its form.
                        DataPanelItem dpi = serviceWidget.GetDataItem(kvp.Key);
                        if (dpi == null)
                        {
                            // The key "Measures" resolves to the first measures set hosted in rows
                            // or columns, never one in the background.
                            if (kvp.Key == "Measures")
                                dpi = serviceWidget.Data.Panels.EnumerateAll().OfType<SetItem>()
                                    .Where(s => s.IsMeasures && (s.Host is RowsPanel || s.Host is ColumnsPanel))
                                    .FirstOrDefault();
                            else if (kvp.Key.EndsWith(".Total"))
                                dpi = serviceWidget.GetDataItemByDimensionality(kvp.Key.Substring(0, kvp.Key.Length - 6));
                            else
                                dpi = serviceWidget.GetDataItemByDimensionality(kvp.Key);
                            // Keys that resolve to no item are skipped.
                            if (dpi == null)
                                continue;
                        }
                        // A custom caption is applied only if it is non-empty and no other
                        // non-background item already uses it, which keeps visible captions
                        // distinct.
                        if (!String.IsNullOrEmpty(kvp.Value) &&
                            serviceWidget.Data.Panels.EnumerateNonBackgroundItems()
                                .FirstOrDefault(item => item.Caption.Equals(kvp.Value) && item != dpi) == null)
                        {
                            dpi.Caption = kvp.Value;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// For each source set with calculations below it, finds the target set item by
        /// dimensionality and adds one primitive aggregation per calculated member's aggregation
        /// type; other calculation entries are ignored.
        /// </summary>
        private void MapSubtotals(IEnumerable<Set> source, DataPanel targetPanel)
        {
            foreach (Set sourceSet in source)
            {
                if (sourceSet.CalculationsBelow.Count > 0)
                {
                    // Assumes the panel holds an item for this dimensionality and that the item is
                    // a SetItem.
                    var targetSet = (SetItem)targetPanel[sourceSet.Dimensionality];
                    foreach (var aggregationType in sourceSet.CalculationsBelow.OfType<CalculatedMember>().Select(c => c.AggregationTypeEx))
                        targetSet.Aggregations.Add(AggregationBase.CreatePrimitive(aggregationType));
                }
            }
        }

        /// <summary>
        /// Sets the widget type, the style and options JSON, and the paged row count.
        /// </summary>
        protected override void ConvertStyle(LanveRel.InformationSharing.Documents.PivotDocument desktopWidget, Prism.Service.PivotDocument serviceWidget)
        {
            serviceWidget.Type = "table/pivottable";

            // style

            int widgetHeight, fullRowCount;
            // Besides the style, this yields the height used by formatting and the height of one
            // full row, both needed for pagination below.
            serviceWidget.Style =
                PivotFormattingMapper.GetServiceFormatting(desktopWidget, serviceWidget, out widgetHeight, out fullRowCount).ToJson();
            // fitWidth is true only when the desktop columns panel has at least one set item that
            // isn't the measures set.
            var hasRealColumns = desktopWidget.Data.Panels.Get<ColumnsPanel>()
                .OfType<SetItem>().Count(item => !item.IsMeasures) > 0;
            // options
            serviceWidget.Options = new obj()
                    .Set("fitWidth", hasRealColumns)
                    .ToJson();

            // pagination
            var availableHeight = desktopWidget.Height - widgetHeight;
            // When a title is shown, its height is also taken from the space left for rows.
            if (desktopWidget.ShowTitle)
            {
                availableHeight -= GetTitleHeight(desktopWidget);
            }
            // limit to maximum possible value
            var rows = Math.Min(200, (int)Math.Ceiling((double)availableHeight / fullRowCount));
            // For example, 500 units of height with 24 per row gives ceil(20.83) = 21 rows, capped
            // at 200; a zero or negative height gives fewer than 1, so 10 is used.
            if (rows < 1)
                rows = 10;

            serviceWidget.Data.QueryBuilder.PagedResultRowCount = rows;
        }
    }
}
