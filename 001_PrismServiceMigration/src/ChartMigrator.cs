/*
 * Builds a service chart from a desktop chart and its linked grid document. ConvertData clones the
 * grid's hierarchies and panel items into the chart's X, dynamic-series, background and measures
 * panels. It then adds slicer measures that the grid did not show, and sets captions, date masks
 * and sort. After that it turns the desktop data selection into selection filters and copies
 * custom grid captions onto matching items. ConvertStyle stores the mapped formatting as JSON and
 * reorders whatever the measures panel holds to follow the applied series. It can also cut that
 * panel down to its first measure.
 */
namespace Prism.Service.Migration
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    using Newtonsoft.Json;

    using LanveRel.GridServices.Matrix;
    using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
    using LanveRel.InformationSharing.Documents;
    using LanveRel.InformationSharing.Documents.Widgets;
    using LanveRel.IntelliAppServices;
    using LanveRel.IntelliAppServices.Data;
    using LanveRel.IntelliAppServices.Data.Panels;
    using LanveRel.IntelliAppServices.Data.Panels.Items;
    using LanveRel.InformationSourceManager.DataFormatting;
    using LanveRel.InformationSourceManager.Tools;
    using LanveRel.Visualization.Canvas;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.Calculations;
    using Prism.Libraries.QuestionComposition.Data.Parameterization;
    using Prism.Libraries.QuestionComposition.Data.Slicers;
    using LanveRel.GridServices;
    using Prism.Service.Widgets.Data;
    using Prism.Service;
    using ChartDocument = Prism.Service.ChartDocument;
    using LanveRel.InformationSharing.CanvasViews.Sheet;


    /// <summary>
    /// Migrator from the desktop chart document type to the service chart document type.
    /// </summary>
    public class ChartMigrator : WidgetMigratorBase<LanveRel.InformationSharing.Documents.ChartDocument, ChartDocument>
    {
        /// <summary>
        /// Keeps only the measure at index 0. With fewer than two measures it returns before
        /// opening a load batch, so nothing changes.
        /// </summary>
        private void RemoveAllButFirstSeries(ChartDocument serviceWidget)
        {
            var measuresPanel = serviceWidget.Data.Panels.Get<MeasuresPanel>();
            if (measuresPanel.Count < 2)
            {
                return;
            }

            // The removals are bracketed by BeginLoad and EndLoad. Index 1 is removed repeatedly
            // because the items behind it shift down: with three measures, two removals leave only
            // the first.
            serviceWidget.Data.BeginLoad();
            while (measuresPanel.Count > 1)
            {
                measuresPanel.RemoveAt(1);
            }

            serviceWidget.Data.EndLoad();
        }

        /// <summary>
        /// Transpose sorting information
        /// </summary>
        /// <param name="desktopWidget">Chart Desktop Widget</param>
        /// <param name="serviceWidget">Chart Service Widget</param>
        private void ConvertSort(
            LanveRel.InformationSharing.Documents.ChartDocument desktopWidget,
            ChartDocument serviceWidget)
        {
            var report = desktopWidget.LinkedGridDocument.Report;
            // Only member ranges and dimension-field ranges of the grid matrix can carry a sort
            // that maps to a chart item.
            var ranges = report.Matrix.GetRanges().Where(r => r is MemberRange || r is DimensionFieldRange);
            foreach (var range in ranges)
            {
                DataPanelItem item = null;
                var sort = TupleSortType.None;

                if (range is DimensionFieldRange)
                {
                    var drange = (DimensionFieldRange)range;
                    // A non-measure dimension field is matched to a non-background item by its
                    // dimensionality UniqueID, and its sort type is read from the report.
                    if (drange.Dimensionality.DimensionType != DimensionTypes.Measure)
                    {
                        item = serviceWidget.Data.Panels.EnumerateNonBackgroundItems().Where(v => v.Dimensionality.UniqueID.Equals(drange.Dimensionality.UniqueID)).FirstOrDefault();
                        sort = drange.GetSortType(report);
                    }
                }
                else if (range is MemberRange)
                {
                    var mrange = range as MemberRange;
                    // For a measure member, the sort is read at the top-left of the range's first
                    // cell, so a range with no cells is skipped. The item is matched in the
                    // measures panel where its Key equals the member UniqueID.
                    if (mrange.Member.ParentDimension.DimensionType == DimensionTypes.Measure)
                    {
                        var firstMember = mrange.Cells.FirstCell;
                        if (firstMember != null)
                        {
                            var rect = firstMember.GetRectangle();
                            sort = mrange.GetSortType(report, rect.Top, rect.Left);
                            item = serviceWidget.Data.Panels.Get<MeasuresPanel>().Items.OfType<MeasureItem>().Where(m => m.Key.Equals(mrange.Member.UniqueID)).FirstOrDefault();
                        }
                    }
                }

                // Nothing is written unless both a matching item and a sort were found.
                if (item != null && sort != TupleSortType.None)
                {
                    var itemSort = SortTypes.asc;
                    // A Descending sort maps to Descending. Every other non-None value maps to Ascending.
                    if (sort == TupleSortType.Descending)
                    {
                        itemSort = SortTypes.desc;
                    }

                    // For bar charts, the chosen direction is passed through Reverse() before it
                    // is stored.
                    if (desktopWidget.IsBar())
                    {
                        itemSort = itemSort.Reverse();
                    }

                    item.SortInfo = new SortInformation(itemSort);
                    // Groups are kept exactly when the grid does not apply numeric row sorting.
                    item.SortInfo.IsKeepingGroups = !report.Matrix.ApplyNumericRowSorting;
                }
            }
        }

        /// <summary>
        /// Converts data for widget.
        /// </summary>
        /// <param name="desktopWidget">The desktop widget.</param>
        /// <param name="serviceWidget">The service widget.</param>
        [SuppressMessage("Microsoft.Design", "CA1031:DoNotCatchGeneralExceptionTypes", Justification = "Report Apperance could not be valid!")]
        protected override void ConvertData(LanveRel.InformationSharing.Documents.ChartDocument desktopWidget, ChartDocument serviceWidget)
        {
            // This load batch stays open through the panel filling and the sort migration, and
            // closes at EndLoad before the selection filters and caption edits.
            serviceWidget.Data.BeginLoad();

            serviceWidget.SelectionPanel.AutoSelectionBehavior = SelectionBehavior.Panel;
            serviceWidget.SelectionPanel.DefaultSelectionMode = SelectionMode.Panel;

            // The chart gets a clone of every hierarchy available to the grid, not just the ones
            // in use.
            serviceWidget.Data.HierarchyManager.Hierarchies = desktopWidget.LinkedGridDocument.Data.HierarchyManager.AllAvailableHierarchies.Clone();

            var bgpanel = serviceWidget.Data.Panels.Get<BgPanel>();
            var mpanel = serviceWidget.Data.Panels.Get<MeasuresPanel>();
            var xpanel = serviceWidget.Data.Panels.Get<XPanel>();
            var dspanel = serviceWidget.Data.Panels.Get<DynamicSeriesPanel>();

            // Non-measure set items on grid rows become X-axis items, and those on grid columns
            // become dynamic series. Measure set items are left out here because measures reach
            // the chart only through the measures panel.
            var allRows = desktopWidget.LinkedGridDocument.Data.Panels.Get<RowsPanel>().Items.OfType<SetItem>().Where(a => a.Dimensionality.DimensionType != DimensionTypes.Measure).ToList();
            xpanel.AddRange(allRows.Select(a => a.Clone(xpanel)));

            var allCols = desktopWidget.LinkedGridDocument.Data.Panels.Get<ColumnsPanel>().Items.OfType<SetItem>().Where(a => a.Dimensionality.DimensionType != DimensionTypes.Measure).ToList();
            dspanel.AddRange(allCols.Select(a => a.Clone(dspanel)));

            // Every background set item is cloned, including the measures slicer.
            bgpanel.AddRange(desktopWidget.LinkedGridDocument.Data.Panels.Get<BgPanel>().Items.OfType<SetItem>().Select(a => a.Clone(bgpanel)));

            mpanel.AddRange(desktopWidget.LinkedGridDocument.Data.Panels.Get<MeasuresPanel>().Items.Select(m => m.Clone(mpanel)));
            // Keyed by item Key. ToDictionary throws if two measures share a Key.
            var measuresMap = mpanel.Items.ToDictionary(item => item.Key);

            // Since Charts are capable of representing multiple measures at the same time, use
            // the "extra" measures from the slicer that were not shown in the desktop widget data
            var measuresSlice = desktopWidget.LinkedGridDocument.Data.Panels.Get<BgPanel>().Items.OfType<SetItem>().Where(item => item.IsMeasures).FirstOrDefault();
            if (measuresSlice != null)
            {
                // Takes the members of the slicer's first parameter whose UniqueID is not already
                // a measure Key. For example, if the slicer holds A, B and C and the panel holds
                // A, then deep clones of B and C are appended.
                List<IAssignable> missingM = measuresSlice.Set.Members.Parameters[0].Value
                    .Where(a => !measuresMap.ContainsKey(a.UniqueID)).ToList();

                missingM.ForEach(metric => mpanel.Add(metric.DeepClone(true)));
            }

            // Captions of items in every panel, including the measures added above, are recomputed
            // from their assignables.
            foreach (var item in serviceWidget.Data.Panels.EnumerateAll())
            {
                item.Caption = AssignableTools.GetCaption(item.Assignable);
            }

            // Support "display none" on dimensions, meaning TimeSpecificity of unspecified should result in a date mask.
            if (desktopWidget.LinkedGridDocument.Report.Appearance.DateFormatInfo != null)
            {
                // Runs only when the report has date formatting. Each date-time set item gets a
                // mask based on its last level type, and a null mask adds no format.
                foreach (var sitem in serviceWidget.Data.Panels.EnumerateAll().OfType<SetItem>().Where(s => s.IsDateTime))
                {
                    var dtm = desktopWidget.LinkedGridDocument.Report.Appearance.ToDataBoundDateTimeMask(sitem.Dimensionality.LastLevel.LevelType);
                    if (dtm != null)
                    {
                        sitem.Formats.Add(new DateTimeMaskFormat(dtm));
                    }
                }
            }

            //// Migrate Sort
            ConvertSort(desktopWidget, serviceWidget);

            serviceWidget.Data.EndLoad();

            // add an AND filter for each retained dimension
            // following from the "Data selection" within the desktop widget's fixed header
            var df = desktopWidget.DataSelection.Selection;
            {
                // Selected members are grouped by parent dimension, giving one selection append
                // per dimension. Dimensions with no set item found through == on Dimensionality
                // are skipped.
                if (df != null && df.Count > 0)
                {
                    foreach (var selectionItems in df.GroupBy(m => m.ParentDimension))
                    {
                        var sitem = serviceWidget.Data.Panels.EnumerateAll().OfType<SetItem>().FirstOrDefault(item => item.Dimensionality == selectionItems.Key);

                        if (sitem != null)
                        {
                            // The item's first mask format, possibly null, is handed to each
                            // selection item.
                            var mask = sitem.Formats.OfType<MaskFormat>().FirstOrDefault();
                            serviceWidget.SelectionPanel.AppendSelection(selectionItems.Select(i => new MDTSelectionItem(sitem, i, mask)), false, true, false);
                        }
                    }
                }
            }

            var report = desktopWidget.LinkedGridDocument.Report;
            // Only a linked, non-standalone chart whose grid has custom range captions takes this
            // path.
            if (!desktopWidget.IsStandAlone && report.Appearance.CustomRangeCaptions.Count > 0)
            {
                // if Grid has custom labeled metrics, mirror those in chart
                // (e.g., the Chart's axes' labels appropriately named following any
                // "EditLabel" action done to the Grid, in cases of editing singleton measures).
                try
                {
                    foreach (var kvp in report.Appearance.CustomRangeCaptions)
                    {
                        // A key is first looked up as a data item, then treated as "Measures" or
                        // as a dimensionality. Keys that match none of these are skipped.
                        var dpi = serviceWidget.GetDataItem(kvp.Key);

                        if (dpi == null)
                        {
                            // Special (but likely): "Measures" was done as a CustomRangeCaption
                            if (kvp.Key == "Measures")
                            {
                                // Picks a measures set item hosted in the rows or columns panel.
                                dpi = serviceWidget.Data.Panels.EnumerateAll().OfType<SetItem>().Where(s => s.IsMeasures && (s.Host is RowsPanel || s.Host is ColumnsPanel)).FirstOrDefault();
                            }
                            else
                            {
                                dpi = serviceWidget.GetDataItemByDimensionality(kvp.Key);
                            }

                            if (dpi == null)
                            {
                                continue;
                            }
                        }

                        // An empty or null caption is ignored.
                        if (!string.IsNullOrEmpty(kvp.Value))
                        {
                            // The caption is applied only if no other non-background item already
                            // uses it. For example, if another item is already captioned "Sales",
                            // a custom "Sales" caption is not applied.
                            if (serviceWidget.Data.Panels.EnumerateNonBackgroundItems().Where(item => item.Caption.Equals(kvp.Value) && item != dpi).FirstOrDefault() == null)
                            {
                                dpi.Caption = kvp.Value;
                            }
                        }
                    }
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Converts style for widget.
        /// </summary>
        /// <param name="desktopWidget">The desktop widget.</param>
        /// <param name="serviceWidget">The service widget.</param>
        protected override void ConvertStyle(LanveRel.InformationSharing.Documents.ChartDocument desktopWidget, ChartDocument serviceWidget)
        {
            serviceWidget.WidgetTypeTEMPSUPPORT = WidgetType.Chart;
            bool removeAllButTheFirstSeries;
            IEnumerable<Dundas.Charting.WinControl.Series> appliedSeries;
            bool IsSoloMigration = false;

            // If the desktop widget has no ChartView, a temporary one is created and disposed in
            // the finally block. A view owned by the desktop widget is never disposed here.
            var chartView = desktopWidget.View as ChartView;
            try
            {
                if (chartView == null)
                {
                    chartView = new ChartView(desktopWidget, null);
                    IsSoloMigration = true;
                }

                string conversionMessage;
                // Besides the style, the mapper returns the series it applied and whether only the
                // first series should remain.
                serviceWidget.Style =
                    ChartFormattingMapper.GetServiceFormatting(desktopWidget, chartView, serviceWidget, out appliedSeries, out removeAllButTheFirstSeries, out conversionMessage).ToJson(false);
            }
            finally
            {
                if (IsSoloMigration && chartView != null)
                {
                    chartView.Dispose();
                }
            }

            // Reorders measures by matching each series Name to a measure Key. For measures A, B,
            // C and series C, A, the result is C, A, B.
            if (appliedSeries != null && appliedSeries.Count() > 0)
            {
                var mpanel = serviceWidget.Data.Panels.Get<MeasuresPanel>();

                // The items are snapshot before Clear, so the same item instances are re-added.
                var oldM = mpanel.Items.ToArray();
                var oldMap = oldM.ToDictionary(item => item.Key, item => item);

                //// Start rewrite of measures, following the order of the desktop widget's series
                mpanel.Clear();

                foreach (var s in appliedSeries)
                {
                    DataPanelItem item;
                    if (oldMap.TryGetValue(s.Name, out item))
                    {
                        mpanel.Add(item);
                        // Removing the matched key stops a second series with the same name from
                        // adding the item twice, and keeps it out of the leftover pass.
                        oldMap.Remove(s.Name);
                    }
                }

                // append the measures that no series matched
                foreach (var kvp in oldMap)
                {
                    // Measures that matched no series keep their place after the matched ones.
                    mpanel.Add(kvp.Value);
                }
            }

            // Trimming runs after the reorder, so the measure kept is the one for the first
            // matched series when any matched.
            if (removeAllButTheFirstSeries)
            {
                RemoveAllButFirstSeries(serviceWidget);
            }
        }
    }
}
