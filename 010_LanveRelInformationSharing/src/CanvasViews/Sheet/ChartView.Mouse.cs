/*
 * Handles mouse input on a chart view: it hit tests the chart under the pointer to run rubber-band
 * data selection, set the cursor, show data-point tooltips, drill down on double click and build
 * right-click menus. Selection is a three-step protocol on the chart document's DataSelection:
 * OnMouseDown starts it, OnMouseMove appends points while the left button is held, and OnMouseUp
 * ends it using the stored mouse-down point. The handlers share oChartDoc, the owning container
 * (Owner/oOwner) and its canvas. The tooltip fields _currTooltipped and _currTooltippedIndex stop
 * the same point's tooltip from being rebuilt on every move. Header-button callbacks switch the
 * chart between data-selection and formatting orientation.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Text;
using System.Windows.Forms;

using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Dialogs;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Dimensions;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Chart;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.AES;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Menus;

using Dundas.Charting.WinControl;
using System.Linq;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public partial class ChartView : CanvasChart, ITitledElement, IElementVisual, IThemedVisual
    {
        /// <summary>
        /// Builds a one-entry "Formatting" menu for the time dimension of the linked grid, or
        /// returns null when the grid has no time dimension on a non-background item.
        /// </summary>
        private PrismCustomContextMenuItems CreateDateTimeItems()
        {
            var gdoc = oChartDoc.LinkedGridDocument;
            // Time dimensions are sorted by ascending level count and the last one is taken, so
            // the dimension with the most levels wins. If two have the same count, the one
            // enumerated later is chosen, because OrderBy is stable.
            var d = 
                (from item in gdoc.GetWidgetData().Panels.EnumerateNonBackgroundItems()
                 select item.Dimensionality into dim
                 where DimensionSettings.IsTimeDimension(dim)
                 orderby ((DictionaryBase)dim.Levels).Count
                 select dim).LastOrDefault();
            if (d == null)
                return null;

            var items = new PrismCustomContextMenuItems();
            items.Add(new PrismLabelItem("Formatting"));

            items.Add(new PrismContextMenuItem("Date-time formatting")
            {
                Tag = d,
                ExecutionCallback = (o, e) =>
                {
                    // The dialog gets the chosen dimension, the grid document and the report's
                    // date format and culture. The chart is refreshed only when the dialog closes
                    // with OK, so a cancelled dialog leaves the chart untouched.
                    if (Environment.FrameManager.ShowFloatingModal("LanveRel.InformationSharing.Dialogs.DateTimeFormattingControl", new object[] { ((PrismContextMenuItem)o).Tag, gdoc, gdoc.Report.Appearance.DateFormatInfo, gdoc.Report.Appearance.DateCultureInfo }).DialogResult == System.Windows.Forms.DialogResult.OK)
                    {
                        RefreshCommand.Execute(oChartDoc, true, false, false);
                    }
                }
            });
            return items;
        }

        /// <summary>
        /// Builds the menu for the hit object; if nothing applies, it falls back to the chart's
        /// general menu.
        /// </summary>
        private void ShowContextMenu(Point p)
        {
            PrismCustomContextMenuItems items = null;
            var hitTest = HitTest(p.X, p.Y);
            // Merges menus so that null or empty menus are ignored. It adds into the first
            // non-null list instead of creating a new one, so items collects everything in series,
            // data point, date-time order.
            Func<PrismCustomContextMenuItems, PrismCustomContextMenuItems, PrismCustomContextMenuItems> add = (existing, given) =>
            {
                if (given == null || given.IsEmpty)
                    return existing;

                if (existing == null)
                    return given;

                existing.Add(given);
                return existing;
            };

            if (hitTest.Series != null)
            {
                items = add(items, CreateSeriesContextMenu(hitTest.Series));
            }
            if (hitTest.Object is DataPoint)
            {
                items = add(items, CreateDatapointContextMenu((DataPoint)hitTest.Object));
            }

            // Date-time formatting is offered only next to a series or data-point menu, or when
            // the click lands on an axis. A click on empty background never gets it alone.
            if ((items != null && !items.IsEmpty) || hitTest.Axis != null)
            {
                items = add(items, CreateDateTimeItems());
            }

            if (items != null && !items.IsEmpty)
            {
                Owner.Canvas.ShowPopupMenu(items);
                return;
            }

            // Read-only documents get no general chart menu; right-clicking empty space there does
            // nothing.
            if (this.Document.ReadOnly)
                return;

            this.UpdateChartMenu();
            Owner.Canvas.ShowPopupMenu(oMenu);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var p = new Point(e.X, e.Y);
            var hitTest = HitTest(e.X, e.Y, true);

            // Only a left press over the plot, gridlines, data points, their labels, axes or empty
            // space starts a data selection. Presses on the legend or title do not start one.
            // OnMouseUp later ends the selection using MouseDownPoint.
            if (e.Button == MouseButtons.Left)
            {
                if (hitTest.ChartElementType == ChartElementType.PlottingArea ||
                    hitTest.ChartElementType == ChartElementType.Gridlines ||
                    hitTest.ChartElementType == ChartElementType.DataPoint ||
                    hitTest.ChartElementType == ChartElementType.DataPointLabel ||
                    hitTest.ChartElementType == ChartElementType.Nothing ||
                    hitTest.ChartElementType == ChartElementType.Axis)
                {
                    oChartDoc.DataSelection.StartSelection(p);
                }
            }

            base.OnMouseDown(e);
        }

        protected override void OnMouseDoubleClick(System.Windows.Forms.MouseEventArgs e)
        {
            // Dummy data has no real members to drill into, so a double click is ignored before
            // any checks.
            if (oChartDoc.IsDummyData)
                return;

            if (IsDisposed)
            {
                ErrorReporting.Assert(false, "ChartView", "OnMouseDoubleClick", "Disposed");
                return;
            }
            if (Document == null)
            {
                ErrorReporting.Assert(false, "ChartView", "OnMouseDoubleClick", "Null Document");
                return;
            }
            if (Owner == null)
            {
                ErrorReporting.Assert(false, "ChartView", "OnMouseDoubleClick", "Null Owner");
                return;
            }

            // The base handler runs before the drill-down, and only once the disposed, document
            // and owner guards have passed.
            base.OnMouseDoubleClick(e);

            DataPoint pt = GetDataPoint(e.Location);
            if (pt == null)
                return;

            var gridDoc = oChartDoc.LinkedGridDocument;

            // Only leaf set items count; the first of these that has a non-leaf hierarchy item is
            // the drill target.
            var allLastLeafItems = (from item in gridDoc.Data.Panels.EnumerateAll().OfType<SetItem>()
                                    where item.IsLeaf
                                    select item);

            // Pairs each leaf set item with its hierarchy item and keeps the pairs whose hierarchy
            // item is not a leaf, meaning there is still a level below to drill to.
            var setitemsWithParent = (from sitem in allLastLeafItems
                                      let hitem = WidgetDataNavigationService.GetHierarchyItem(sitem)
                                      where hitem != null && !hitem.IsLeaf
                                      select new { sitem = sitem, hitem = hitem });

            var z = setitemsWithParent.FirstOrDefault();

            if (z == null)
                return;

            // Resolves the clicked data point to a member of the target set item's dimension. If
            // the point does not map to that dimension, the result is null and nothing is drilled.
            var member = pt.GetMember(
                false,
                gridDoc,
                z.sitem.Dimensionality,
                null,
                null);

            if (member == null)
                return;

            // Drills only the single clicked member, then refreshes the element through a context
            // command so the chart redraws with the new level.
            WidgetDataNavigationService.DrillDownDefaultHierarchy(
                z.sitem, z.hitem,
                Collections.CreateList(member),
                false);

            oChartDoc.CreateContextCommand("IntelliApp_RefreshElement").Execute();
        }

        protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            // The base handler runs first, and the hit test includes the extra flag also used in
            // OnMouseDown, so both handlers classify elements the same way.
            base.OnMouseMove(e);

            var p = new Point(e.X, e.Y);
            var hitTest = HitTest(e.X, e.Y, true);

            // With no button held and no selection running, the cursor shows whether a selection
            // could start here. The cursor-setting block further down may still replace this
            // cursor.
            if (e.Button == MouseButtons.None && !ChartDoc.DataSelection.IsSelecting)
            {
                if (ChartDoc.DataSelection.CanStartSelection(p) &&
                    (hitTest.ChartElementType == ChartElementType.PlottingArea ||
                     hitTest.ChartElementType == ChartElementType.Gridlines ||
                     hitTest.ChartElementType == ChartElementType.DataPoint ||
                     hitTest.ChartElementType == ChartElementType.DataPointLabel ||
                     hitTest.ChartElementType == ChartElementType.Nothing ||
                     hitTest.ChartElementType == ChartElementType.Axis))
                {
                    Owner.Cursor = Cursors.Cross;
                }
                else
                {
                    Owner.Cursor = Cursors.Default;
                }
            }
            else if (e.Button == MouseButtons.Left && ChartDoc.DataSelection.IsSelecting)
            {
                Owner.Cursor = Cursors.Cross;

                ChartDoc.DataSelection.AppendSelection(p);
                Owner.Invalidate();
            }

            // Tooltips are handled before the early returns below, so they still appear for dummy
            // data, 3D charts, data orientation and read-only documents.
            Tooltip_HandleMouseMove(e, hitTest);

            if (oChartDoc.IsDummyData)
                return;

            if (Is3d)
                return;

            // In data orientation the method stops here, which keeps the Cross cursor set above.
            // In formatting orientation the block below overrides it.
            if (oChartDoc.SelectionOrientation == SelectionOrientation.Data)
                return;

            if (oChartDoc.ReadOnly)
                return;

            // When a button is held and none of the earlier returns fired, the cursor is reset to
            // Default, replacing any Cross cursor set above.
            if (e.Button != MouseButtons.None)
            {
                Owner.Cursor = Cursors.Default;
                return;
            }

            bool clickableObject = false;
            // The Hand cursor marks elements that can be clicked in formatting mode: axes, the
            // plotting area, and legend entries whose hit object really is a LegendItem.
            switch (hitTest.ChartElementType)
            {
                case ChartElementType.Axis:
                case ChartElementType.PlottingArea:
                    clickableObject = true;
                    break;
                case ChartElementType.LegendItem:
                    if (hitTest.Object is LegendItem)
                    {
                        clickableObject = true;
                    }
                    break;
            }

            if (clickableObject)
            {
                Owner.Cursor = Cursors.Hand;
            }
            else
            {
                Owner.Cursor = Cursors.Default;
            }
        }

        protected override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            if (IsDisposed)
            {
                ErrorReporting.Assert(false, "ChartView", "OnMouseUp", "Disposed");
                return;
            }
            if (Document == null)
            {
                ErrorReporting.Assert(false, "ChartView", "OnMouseUp", "Null Document");
                return;
            }
            if (Owner == null)
            {
                ErrorReporting.Assert(false, "ChartView", "OnMouseUp", "Null Owner");
                return;
            }

            // The base handler runs only after the disposed, document and owner guards have
            // passed, and before the selection is finished.
            base.OnMouseUp(e);

            var p = new Point(e.X, e.Y);

            {
                // EndSelection receives both the release point and the press point, so the
                // selection covers the whole drag.
                if (e.Button == MouseButtons.Left && ChartDoc.DataSelection.IsSelecting)
                {
                    Owner.Cursor = Cursors.Default;
                    ChartDoc.DataSelection.EndSelection(p, MouseDownPoint);
                }
            }

            // The formatting selection is updated for every button, not only the left one, before
            // any context menu opens.
            UpdateFormattingSelection(p);

            if (e.Button == MouseButtons.Right)
            {
                // No context menu appears while the edit-data panel is visible or the chart shows
                // dummy data.
                if (!oIsEditDataVisible && !oChartDoc.IsDummyData)
                    ShowContextMenu(p);
            }

            OnRepaintChart();
            // The legend mouse-down flag is cleared on every release, so a press never carries
            // over into the next click.
            oLegendMouseDown = false;
        }

        //allows for right clicking on the background, or the title bar
        private void OnMouseUpOnContainer(System.Object sender, MouseEventArgs e)
        {
            // Reacts only to right clicks that land in the title bar (Y above TitleBottom while
            // the title is visible), or to any right click while a top-layer element is shown.
            if (e.Button != MouseButtons.Right)
                return;

            if ((!oOwner.TitleVisible || e.Y >= oOwner.TitleBottom) && oOwner.TopLayerElement == null)
                return;

            if (oOwner.TopLayerElement != null)
            {
                // A placeholder menu item is passed by ref so AppendNoResultsMenu can fill its
                // Items. The menu is shown only when it added something; otherwise the normal
                // chart menu follows.
                var menu = new PrismContextMenuItem("ChartView_Menu");
                menu.Items = new PrismCustomContextMenuItems();
                GridView.AppendNoResultsMenu(oChartDoc.LinkedGridDocument, oChartDoc, isCurrentSelectionMenu: true, menu: ref menu);
                if (!menu.Items.IsEmpty)
                {
                    oOwner.Canvas.ShowPopupMenu(menu.Items);
                    return;
                }
            }

            if (this.Document.ReadOnly)
                return;

            this.UpdateChartMenu();
            oOwner.Canvas.ShowPopupMenu(oMenu);
        }

        public override bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            // root must be a PrismDocument because its ReadOnly flag decides the default case at
            // the end.
            PrismDocument root = Document.Root as PrismDocument;
            if (button is ClearSelectionButton)
            {
                // Clear Selection is available only in data orientation and only when the document
                // is bound to a data source.
                return this.oChartDoc.SelectionOrientation == SelectionOrientation.Data && !string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID);
            }
            else if (button is RefreshWidgetButton)
            {
                return !string.IsNullOrEmpty((Document as IDatasourceConsumer).DataSourceDID);
            }
            else if (button is HeaderTooltipButton ||
                button is DrillUpButton ||
                button is NextPageButton ||
                button is PreviousPageButton)
            {
                // Tooltip, drill-up and paging buttons are always loaded, even for read-only
                // documents.
                return true;
            }
            else if (button is ManageDataFormattingButton)
            {
                return oChartDoc.LinkedGridDocument.Data.HasDatasource;
            }

            // Any other button is loaded only when the root document is editable.
            return !root.ReadOnly;
        }

        public bool HeaderButton_SelectionOrientation_GetState()
        {
            return oChartDoc.SelectionOrientation == SelectionOrientation.Data;
        }
        public void HeaderButton_SelectionOrientation_Execute(StateButtonExeArgs args)
        {
            // Switching to data orientation first drops the formatting selection (data point,
            // series, chart object). Switching back clears the data selection before the
            // orientation flag changes.
            if (args.Checked)
            {
                DeselectDataPoint();
                DeselectSeries();
                oSelectedChartObject = null;
                oChartDoc.SelectionOrientation = SelectionOrientation.Data;
            }
            else
            {
                oChartDoc.ClearSelection(SelectionChangedSources.UserAction, true, true, true);
                oChartDoc.SelectionOrientation = SelectionOrientation.Formatting;
            }
            Owner.Invalidate();
        }

        #region Tooltip Helpers
        /// <summary>
        /// Closes the canvas tooltip only when this chart owns it, so a tooltip from another
        /// element stays open. The tracking fields are reset in either case.
        /// </summary>
        private void HideTooltip()
        {
            if (oOwner.Canvas.CurrentTooltip != null && oOwner.Canvas.CurrentTooltip.Source == this)
            {
                oOwner.Canvas.HideTooltip();
            }
            // float.MinValue and null mean "nothing tooltipped", so the next hover over any point
            // shows a new tooltip.
            _currTooltippedIndex = float.MinValue;
            _currTooltipped = null;
        }

        private void Tooltip_ShowTooltip(TooltipData tooltip, DataPoint dpoint, Point localCoord)
        {
            var ha = TooltipHorizontallAlignment.Left;
            var va = TooltipVerticalAlignment.Center;
            int offsetFromEdge = 11;

            // On multi-axis charts the tooltip is pinned to one edge, offsetFromEdge pixels in,
            // instead of following the point. Example for a 300-pixel-wide bar chart whose Y axis
            // is not reversed: X becomes 289 with Left alignment. Non-bar charts pin Y to 11 or to
            // Height minus 11 instead.
            if (!IsSingleAxis)
            {
                // multi-axis charts - don't do the ought to be thing, because it will cover the axis title
                // instead do the don't-cover thing.
                if (IsBar)
                {
                    va = TooltipVerticalAlignment.Center;
                    if (GetYAxis().Reverse == true)
                    {
                        ha = TooltipHorizontallAlignment.Right;
                        localCoord.X = offsetFromEdge;
                    }
                    else
                    {
                        ha = TooltipHorizontallAlignment.Left;
                        localCoord.X = this.Width - offsetFromEdge;
                    }
                }
                else
                {
                    ha = TooltipHorizontallAlignment.Center;
                    if (GetYAxis().Reverse == true)
                    {
                        va = TooltipVerticalAlignment.Top;
                        localCoord.Y = this.Height - offsetFromEdge;
                    }
                    else
                    {
                        va = TooltipVerticalAlignment.Bottom;
                        localCoord.Y = offsetFromEdge;
                    }
                }
            }
            else
            {
                // single-axis charts - they ought to be covering by tooltips, but, it is difficult to
                // know "how" to cover the pie chart tooltip.
                var width = Owner.Canvas.DeZoom((float)this.Width);
                // Width and height are de-zoomed so they match localCoord, which the caller also
                // de-zooms. The alignment then depends on which half of the chart holds the point;
                // for example, X = 50 in a 200-wide chart gives Right.
                var height = Owner.Canvas.DeZoom((float)this.Height);
                var halfWidth = width / 2;
                var halfHeight = height / 2;

                if (localCoord.X <= halfWidth)
                {
                    ha = TooltipHorizontallAlignment.Right;
                }
                else if (localCoord.X >= (width - halfWidth))
                {
                    ha = TooltipHorizontallAlignment.Left;
                }
                else
                {
                    ha = TooltipHorizontallAlignment.Center;
                }
                if (localCoord.Y <= halfHeight)
                {
                    va = TooltipVerticalAlignment.Bottom;
                }
                else if (localCoord.Y >= (height - halfHeight))
                {
                    va = TooltipVerticalAlignment.Top;
                }
                else
                {
                    va = TooltipVerticalAlignment.Center;
                }
            }

            // Converts the point from chart-local space to container space, offsets it by the
            // owner's canvas position, then maps it to absolute canvas space and finally to screen
            // space.
            var chartCoord = (Owner as ChartContainer).PointToContainer(localCoord);
            Point canvasCoord = new Point(Owner.X + chartCoord.X, Owner.Y + chartCoord.Y);
            Point c = Owner.Canvas.PointToScreen(Owner.Canvas.ConvertCanvasToAbsolute(canvasCoord));
            tooltip.Source = this;
            tooltip.Location = c;
            tooltip.HorizontalAlignment = ha;
            tooltip.VerticalAlignment = va;
            tooltip.AllowMouseOver = true;
            // These switch callbacks compare Source on both tooltips, so only tooltips from the
            // same chart can swap directly.
            tooltip.CanSwitchFromCustomHandler = (a, b) => { return a.Source == b.Source; };
            tooltip.CanSwitchToCustomHandler = (a, b) => { return a.Source == b.Source; };
            tooltip.CanShowImmidateAfterCustomHandler = (a, b) => { return a.Source == b.Source; };

            // whether to hide or show the tooltip
            int tooltipDelay = -1;
            // Delays come from the document settings and are doubled. The first matching state
            // wins: an active selection, then formatting mode, then a tooltip of this chart
            // already visible; otherwise a fixed delay is used.
            if (oChartDoc.DataSelection.IsSelecting)
            {
                tooltipDelay = ChartDocument.Settings.TooltipDelay_DuringDataSelection * 2;
            }
            else if (oChartDoc.SelectionOrientation == SelectionOrientation.Formatting)
            {
                tooltipDelay = ChartDocument.Settings.TooltipDelay_FormattingMode * 2;
            }
            else if (Owner.Canvas.CurrentTooltip != null && Owner.Canvas.CurrentTooltip.Source == this && Owner.Canvas.CurrentTooltip.IsVisible)
            {
                tooltipDelay = ChartDocument.Settings.TooltipDelay * 2;
            }
            else
            {
                tooltipDelay = 73;
            }

            // A negative delay from the settings suppresses the tooltip entirely.
            if (tooltipDelay < 0)
                return;

            oOwner.Canvas.ShowTooltipDelayed(tooltip, tooltipDelay);
        }

        private void Tooltip_ShowSingleAxisChartTooltip(Point mousecoord, HitTestResult hitTest)
        {
            Series series = null;
            DataPoint dpoint = null;

            // Only data points and their labels get a tooltip; hovering anything else hides this
            // chart's tooltip.
            switch (hitTest.ChartElementType)
            {
                case ChartElementType.DataPoint:
                case ChartElementType.DataPointLabel:
                    series = hitTest.Series;
                    dpoint = hitTest.Object as DataPoint;
                    break;
                default:
                    break;
            }

            if (series == null || dpoint == null)
            {
                HideTooltip();
                return;
            }

            {
                // Staying on the same point keeps the tooltip as it is, so text is not rebuilt and
                // the delay does not restart on every mouse move.
                if (_currTooltipped == dpoint)
                    return;

                _currTooltipped = dpoint;

                var text = new StringBuilder();
                Tooltip_GenerateDataPointText(text, series, dpoint);
                Tooltip_GenerateBackgroundText(text, dpoint);

                var tooltip = new TooltipData(text.ToString());
                // The point's absolute location is de-zoomed before positioning, matching the
                // de-zoomed size checks in Tooltip_ShowTooltip.
                Tooltip_ShowTooltip(tooltip, dpoint, Owner.Canvas.DeZoom(GetAbsoluteLocation(dpoint)));
            }
        }
        #endregion Tooltip Helpers
    }
}
