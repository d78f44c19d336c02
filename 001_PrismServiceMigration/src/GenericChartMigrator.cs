/*
 * Converts a desktop chart document into a service chart widget, choosing a pie widget when the
 * chart's view has exactly one pie series and a basic chart otherwise. Migrate drives the whole
 * conversion: it ensures a ChartView is in the `_view` field, creates the widget, runs the shared
 * base steps, then ConvertData, options and ConvertStyle. ConvertData copies the panels of the
 * linked grid into the widget's panels, then applies captions, date masks, sorts, selection and
 * custom captions. ConvertStyle applies formatting and reorders the measures to follow the series
 * order. The other methods read `_view` without checking it, so Migrate must set it first.
 */
#region

using System;
using System.Collections.Generic;
using System.Dynamic;
using System.Linq;
using Dundas.Charting.WinControl;
using Newtonsoft.Json;
using LanveRel.GridServices;
using LanveRel.GridServices.Matrix;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.DataFormatting;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

#endregion

namespace Prism.Service.Migration
{
    // the desktop chart (Prism.Service.ChartDocument of the enclosing namespace is the service one)
    using ChartDocument = LanveRel.InformationSharing.Documents.ChartDocument;

    public class GenericChartMigrator : WidgetMigratorBase<ChartDocument, GenericWidgetDocument>
    {
        /// <summary>
        /// Set at the start of each Migrate call and read by CreateWidgetDocument, ConvertData and
        /// ConvertStyle; after a migration that built its own view, it still refers to that
        /// disposed view.
        /// </summary>
        ChartView _view;

        /// <summary>
        /// Trims the measures panel down to its first item, so with three measures index 1 is
        /// removed twice and one remains; a null panel or one with fewer than two items is left
        /// alone.
        /// </summary>
        void RemoveAllButFirstSeries(GenericWidgetDocument serviceWidget)
        {
            var measuresPanel = ChartFormattingMapper.GetMeasuresPanel(serviceWidget);
            if (measuresPanel == null || measuresPanel.Count < 2) return;
            serviceWidget.Data.BeginLoad();
            while (measuresPanel.Count > 1) measuresPanel.RemoveAt(1);
            serviceWidget.Data.EndLoad();
        }

        /// <summary>
        /// Carries each sorted grid range over to the matching service item as a SortInformation.
        /// </summary>
        void ConvertSort(ChartDocument desktopWidget, GenericWidgetDocument serviceWidget)
        {
            var report = desktopWidget.LinkedGridDocument.Report;
            // Measure items are gathered from every data panel once, so member ranges can be
            // matched by Key below.
            var measures = serviceWidget.Data.Panels.OfType<DataPanel>().SelectMany(p => p.Items.OfType<MeasureItem>()).ToArray();
            foreach (var range in report.Matrix.GetRanges().Where(r => r is MemberRange || r is DimensionFieldRange))
            {
                DataPanelItem variable = null;
                var sortType = TupleSortType.None;
                if (range is DimensionFieldRange)
                {
                    var drange = (DimensionFieldRange)range;
                    // Measure dimension ranges are skipped here; other dimensions are matched to
                    // the first non-background item with the same dimensionality UniqueID.
                    if (drange.Dimensionality.DimensionType != DimensionTypes.Measure)
                    {
                        variable = serviceWidget.Data.Panels.EnumerateNonBackgroundItems().Where(v => v.Dimensionality.UniqueID.Equals(drange.Dimensionality.UniqueID)).FirstOrDefault();
                        sortType = drange.GetSortType(report);
                    }
                }
                else if (range is MemberRange)
                {
                    var mrange = range as MemberRange;
                    if (mrange.Member.ParentDimension.DimensionType == DimensionTypes.Measure)
                    {
                        // A measure member's sort is read at the position of its first cell;
                        // without a cell the range is ignored.
                        var cell = mrange.Cells.FirstCell;
                        if (cell != null)
                        {
                            var rect = cell.GetRectangle();
                            sortType = mrange.GetSortType(report, rect.Top, rect.Left);
                            variable = measures.Where(m => m.Key.Equals(mrange.Member.UniqueID)).FirstOrDefault();
                        }
                    }
                }
                // Ranges with no matching item or no sort leave the service items unsorted.
                if (variable != null && sortType != TupleSortType.None)
                {
                    var serviceSort = SortTypes.asc;
                    // Only Descending and AlphaDescending become desc; every other sort type keeps
                    // asc.
                    switch (sortType)
                    {
                        case TupleSortType.Descending:
                        case TupleSortType.AlphaDescending:
                            serviceSort = SortTypes.desc;
                            break;
                    }
                    // Bar charts get the opposite direction, so a descending grid sort ends up as
                    // the reverse of desc.
                    if (desktopWidget.IsBar()) serviceSort = serviceSort.Reverse();
                    variable.SortInfo = new SortInformation(serviceSort);
                    // Groups are kept only when the matrix does not apply numeric row sorting.
                    variable.SortInfo.IsKeepingGroups = !report.Matrix.ApplyNumericRowSorting;
                }
            }
        }

        protected override GenericWidgetDocument CreateWidgetDocument(ChartDocument desktopWidget, object targetPage)
        {
            // Two pie series do not count, because this test needs exactly one series; ConvertData
            // repeats the same test to choose its axis panel.
            if (_view.Series.Count == 1 && _view.Series[0].Type.IsPie())
            {
                return new PieChartDocument((Prism.Runtime.AES.Documents.IContext)targetPage, desktopWidget.DID);
            }
            else
            {
                return new BasicChartDocument((Prism.Runtime.AES.Documents.IContext)targetPage, desktopWidget.DID);
            }
        }

        protected override void ConvertData(ChartDocument desktopWidget, GenericWidgetDocument serviceWidget)
        {
            // Loading stays open until after ConvertSort; selection and custom captions are
            // applied after EndLoad.
            serviceWidget.Data.BeginLoad();

            serviceWidget.SelectionPanel.AutoSelectionBehavior = SelectionBehavior.OnQueryExecution;
            serviceWidget.SelectionPanel.DefaultSelectionMode = SelectionMode.Include;

            serviceWidget.Data.HierarchyManager.Hierarchies = desktopWidget.LinkedGridDocument.Data.HierarchyManager.AllAvailableHierarchies.Clone();

            var filterspanel = serviceWidget.Data.Panels["filters"];
            // Uses the "size" panel when the widget has no "measures" panel; "filters" and "color"
            // are looked up by indexer instead.
            var measurespanel = serviceWidget.Data.Panels.TryGetValue("measures") ?? serviceWidget.Data.Panels.TryGetValue("size");
            var colorpanel = serviceWidget.Data.Panels["color"];
            DataPanel mainAxisPanel = null;

            filterspanel.AddRange(desktopWidget.LinkedGridDocument.Data.Panels.Get<BgPanel>().Items.OfType<SetItem>().Select(a => a.Clone(filterspanel)));
            // Only non-measure column sets go to color; the measures come from the grid's measures
            // panel below.
            var columns = desktopWidget.LinkedGridDocument.Data.Panels.Get<ColumnsPanel>().Items.OfType<SetItem>().Where(a => a.Dimensionality.DimensionType != DimensionTypes.Measure).ToList();
            colorpanel.AddRange(columns.Select(a => a.Clone(colorpanel)));
            measurespanel.AddRange(desktopWidget.LinkedGridDocument.Data.Panels.Get<MeasuresPanel>().Items.Select(m => m.Clone(measurespanel)));

            // Keyed by item Key, so two measures with the same Key would make ToDictionary throw.
            var measuresMap = measurespanel.Items.ToDictionary(item => item.Key);

            // ADD ALL UNUSED MEASURES IF ANY SPECIFIED AS SLICERS
            var seticon = desktopWidget.LinkedGridDocument.Data.Panels.Get<BgPanel>().Items.OfType<SetItem>().Where(item => item.IsMeasures).FirstOrDefault();
            // Members of the first measures set in the background that are not yet present are
            // deep-cloned in, so a grid showing A with a slicer listing A, B, C adds B and C.
            if (seticon != null)
                foreach (var measure in seticon.Set.Members.Parameters[0].Value.Where(a => { return !measuresMap.ContainsKey(a.UniqueID); }))
                    measurespanel.Add(measure.DeepClone(true));

            // A single pie series puts the grid rows on the color panel; otherwise they go on the
            // "x" panel.
            if (_view.Series.Count == 1 && _view.Series[0].Type.IsPie())
                mainAxisPanel = colorpanel;
            else
                mainAxisPanel = serviceWidget.Data.Panels["x"];

            if (mainAxisPanel != null)
            {
                var rows = desktopWidget.LinkedGridDocument.Data.Panels.Get<RowsPanel>().Items.OfType<SetItem>().Where(a => a.Dimensionality.DimensionType != DimensionTypes.Measure).ToList();
                mainAxisPanel.AddRange(rows.Select(a => a.Clone(mainAxisPanel)));
            }

            // Captions of every item, the cloned ones included, are rebuilt from their
            // assignables.
            foreach (var item in serviceWidget.Data.Panels.EnumerateAll())
                item.Caption = item.Assignable.GetCaption();

            var report = desktopWidget.LinkedGridDocument.Report;

            //Global format: datetime
            if (report.Appearance.DateFormatInfo != null)
                foreach (var item in serviceWidget.Data.Panels.EnumerateAll().OfType<SetItem>().Where(s => s.IsDateTime))
                {
                    DateTimeMask mask = report.Appearance.ToDataBoundDateTimeMask(item.Dimensionality.LastLevel.LevelType);
                    if (mask != null) item.Formats.Add(new DateTimeMaskFormat(mask));
                }

            ConvertSort(desktopWidget, serviceWidget);

            serviceWidget.Data.EndLoad();

            // Data selection is switched on only for horizontal orientation and left untouched
            // otherwise.
            if (desktopWidget.SelectionOrientation == Core.InformationSharing.CanvasViews.HeaderButtons.SelectionOrientation.Horizontal)
                serviceWidget.AllowDataSelection = true;

            var selection = desktopWidget.DataSelection.Selection;
            if (selection != null && selection.Count > 0)
            {
                // Selected members are grouped by dimension, and each group goes to the first set
                // item with that dimensionality, with its first mask format or null; groups with
                // no such item are dropped.
                foreach (var selectionItems in selection.GroupBy(m => m.ParentDimension))
                {
                    var sitem = serviceWidget.Data.Panels.EnumerateAll().OfType<SetItem>().Where(item => item.Dimensionality == selectionItems.Key).FirstOrDefault();
                    if (sitem != null)
                    {
                        var mask = sitem.Formats.OfType<MaskFormat>().FirstOrDefault();
                        serviceWidget.SelectionPanel.AppendSelection(selectionItems.Select(i => new MDTSelectionItem(sitem, i, mask)), false, true, false);
                    }
                }
            }

            // Custom range captions are applied only to charts that are not stand-alone.
            if (!desktopWidget.IsStandAlone && report.Appearance.CustomRangeCaptions.Count > 0)
            {
                // Any exception ends the caption loop silently, keeping the captions already set.
                try
                {
                    foreach (KeyValuePair<string, string> kvp in report.Appearance.CustomRangeCaptions)
                    {
                        // Looks the key up as an item first, then "Measures" as a row or column
                        // measures set, then as a dimensionality; keys that still match nothing
                        // are skipped.
                        var dpi = serviceWidget.GetDataItem(kvp.Key);
                        if (dpi == null)
                        {
                            if (kvp.Key == "Measures")
                                dpi = serviceWidget.Data.Panels.EnumerateAll().OfType<SetItem>().Where(s => s.IsMeasures && (s.Host is RowsPanel || s.Host is ColumnsPanel)).FirstOrDefault();
                            else
                                dpi = serviceWidget.GetDataItemByDimensionality(kvp.Key);
                            if (dpi == null) continue;
                        }
                        if (!String.IsNullOrEmpty(kvp.Value))
                        {
                            // An empty caption, or one already used by another non-background
                            // item, is not applied, so two items never end up with the same
                            // caption this way.
                            if (serviceWidget.Data.Panels.EnumerateNonBackgroundItems().Where(item => item.Caption.Equals(kvp.Value) && item != dpi).FirstOrDefault() == null)
                                dpi.Caption = kvp.Value;
                        }
                    }
                }
                catch
                {
                }
            }
        }

        protected override void ConvertStyle(ChartDocument desktopWidget, GenericWidgetDocument serviceWidget)
        {
            bool cleanUpMeasures; IEnumerable<Series> series; string type;

            // The formatting mapper returns the style, which is stored as JSON, plus the series
            // order, the widget type and whether to keep only one measure.
            serviceWidget.Style = ChartFormattingMapper.GetServiceFormatting(desktopWidget, _view, serviceWidget, out series, out cleanUpMeasures, out type).ToJson(false);
            serviceWidget.Type = type;

            // Measures whose Key matches a series name are re-added in series order and the rest
            // follow, so measures A, B, C with series C, A become C, A, B.
            if (series != null && series.Count() > 0)
            {
                var measuresPanel = ChartFormattingMapper.GetMeasuresPanel(serviceWidget);
                if (measuresPanel != null)
                {
                    var measuresmap = measuresPanel.Items.ToDictionary(item => item.Key, item => item);
                    measuresPanel.Clear();

                    DataPanelItem item;
                    foreach (var serie in series)
                        if (measuresmap.TryGetValue(serie.Name, out item))
                        {
                            measuresPanel.Add(item);
                            measuresmap.Remove(serie.Name);
                        }

                    foreach (var kvp in measuresmap)
                        measuresPanel.Add(kvp.Value);
                }
            }
            // Trimming runs after reordering, so the measure kept is the one matching the first
            // series.
            if (cleanUpMeasures) RemoveAllButFirstSeries(serviceWidget);
        }

        public override object Migrate(object desktopObject, object targetPage)
        {
            var desktopWidget = (ChartDocument)desktopObject;
            var createView = false;
            // When the desktop chart has no ChartView, a temporary one with no canvas is built,
            // and createView records that it must be disposed.
            _view = desktopWidget.View as ChartView;

            GenericWidgetDocument serviceWidget = null;

            try
            {
                if (_view == null)
                {
                    _view = new ChartView(desktopWidget, (LanveRel.Visualization.Canvas.Canvas)null);
                    createView = true;
                }

                serviceWidget = CreateWidgetDocument(desktopWidget, targetPage);

                SetCommonAttributes(desktopWidget, serviceWidget);
                SetCommonData(desktopWidget, serviceWidget);
                SetTitleStyle(desktopWidget, serviceWidget);
                BeforeConvert(desktopWidget, serviceWidget);
                ConvertData(desktopWidget, serviceWidget);

                // Options are stored only when the conversion produced something; otherwise
                // Options keeps its existing value.
                var options = ConvertOptions(desktopWidget, serviceWidget, newd.Activate().options());
                if (!options.IsEmpty)
                    serviceWidget.Options = ((dobject)options).ToJson();

                ConvertStyle(desktopWidget, serviceWidget);
                AfterConvert(desktopWidget, serviceWidget);
            }
            finally
            {
                // Only a view created here is disposed; a view the desktop chart owns stays alive,
                // and any exception still reaches the caller.
                if (createView && _view != null) _view.Dispose();
            }

            return serviceWidget;
        }
    }
}
