/*
 * Tracks which data points of a chart a user has selected, maps them back to members of the linked
 * grid document, draws highlight rectangles over the plot and saves the selection as XML. Selected
 * points are keyed by their chart coordinate in _points and marked on the DataPoint itself with
 * attributes, while _entries holds the rectangles drawn for two-axis charts. Mouse input flows
 * through CanStartSelection, StartSelection, AppendSelection and EndSelection, and single-axis
 * charts toggle the point under the cursor instead. A selection can also be set from member
 * slicers, backed up as member sets and later restored. The Chart property must be assigned before
 * the selection methods run, since most of them dereference _chart.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Xml;
using Dundas.Charting.WinControl;
using Axis = Dundas.Charting.WinControl.Axis;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Drawing;

using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.GridServices.Matrix;

using LanveRel.Visualization.Canvas;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.CanvasViews.TopLayers.Refresh;

using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Tools;

using Prism.Runtime.AES.Documents;

namespace LanveRel.InformationSharing.Documents
{
    public class ChartDataSelection
    {
        // ==================
        // Members
        // ==================      
        internal const string _PieDataPointSelectionAtt = "Exploded";
        /// <summary>
        /// Selected points carry both attributes at once: SEL marks them for this class, and
        /// Exploded is set for pie charts.
        /// </summary>
        internal const string _DataPointSelectionAtt = "SEL";

        /// <summary>
        /// Element and attribute names of the XML written by Serialize and read back by
        /// Deserialize.
        /// </summary>
        internal const string _Root = "ChartSelection";
        internal const string _PointsNode = "Points";
        internal const string _EntriesNode = "Entries";
        private const string _CountAtt = "CNT";
        private const string _PointNode = "P";
        private const string _XAtt = "X";
        private const string _YAtt = "Y";

        /// <summary>
        /// Set to false for good by the Chart setter when any point lacks its x or y attribute;
        /// after that CanStartSelection and StartSelection refuse to start a selection.
        /// </summary>
        private Boolean TEMP_SUPPORT_SELECTION = true;

        /// <summary>
        /// Drag state set by StartSelection and AppendSelection; EndSelection resets all four.
        /// </summary>
        private bool _isSelecting;
        private bool _selectionCleared;
        private bool _outOfPlottingAreaSelection;
        private bool _updated;

        private ChartDocument _host;
        private ChartView _chart;

        /// <summary>
        /// Committed highlight rectangles, filled only for two-axis charts.
        /// </summary>
        private List<ChartSelectionEntry> _entries;
        /// <summary>
        /// Keyed by the coordinate _chart.GetCoordinate returns for a point; after Deserialize the
        /// values are null until the Chart setter relinks them.
        /// </summary>
        private Dictionary<Point, DataPoint> _points;
        /// <summary>
        /// Rectangle being dragged; null when no mouse selection is in progress.
        /// </summary>
        private ChartSelectionEntry _currSelectionEntry;
        /// <summary>
        /// Null means no backup; an empty collection means the backed-up selection was empty, which
        /// RestoreSelection turns into a clear.
        /// </summary>
        private SetCollection _backup;

        // ==================
        // Protected constructors
        // ==================
        protected ChartDataSelection()
        {
            // Both collections are created here so every constructor can add to them right away.
            _points = new Dictionary<Point, DataPoint>();
            _entries = new List<ChartSelectionEntry>();
        }

        // ==================
        // Interal constructors
        // ==================
        internal ChartDataSelection(ChartDocument host)
            : this()
        {
            // The chart is still unset, so HasHost stays false until the Chart property is
            // assigned.
            _host = host;
        }

        internal ChartDataSelection(XmlTextReader reader)
            : this()
        {
            // Neither host nor chart is set; only keys and entries are loaded.
            Deserialize(reader);
        }

        // ==================
        // Private methods
        // ==================
        private Boolean IsEqualsCurrentSelection(List<Int32> indicies)
        {
            // Returns true only when every point at each index reports itself selected and the
            // total point count equals _points.Count. Example: indices 3 and 4 yield two points
            // each, all selected, so count is 4; this is equal only if _points also holds 4
            // entries, and a fifth stored point makes it false.
            Single pivot = 0;
            Boolean isEquals = true;
            List<DataPoint> dps;

            // Two empty selections count as different, so SetSelection still clears and returns
            // true.
            if ((indicies == null || indicies.Count == 0) && _points.Count == 0)
            {
                isEquals = false;
                return isEquals;
            }

            Int32 count = 0;
            foreach (var i in indicies)
            {
                dps = _chart.GetDataPointsFromXValue(i, ref pivot);
                count += dps.Count;
                isEquals = dps.All(p => p.IsSelected());
                if (!isEquals)
                {
                    break;
                }
            }

            // Catches stored points that none of the given indices produced.
            if (count != _points.Count)
            {
                isEquals = false;
            }

            return isEquals;
        }

        private Boolean SetSelection(List<Int32> indicies)
        {
            // Returning false tells callers nothing changed, so no redraw or notification is
            // needed.
            if (IsEqualsCurrentSelection(indicies))
            {
                return false;
            }

            // Cleared without notifying; the caller decides whether to signal the change.
            ClearSelection(false);

            Single pivot = 0;
            List<DataPoint> dps;
            // Single-axis charts get points only and no rectangles. For two-axis charts the
            // indices are sorted so that adjacent pivots merge into one full-height rectangle:
            // pivots 2, 3 and 5 give one entry spanning 2 to 3 and a separate one at 5.
            if (_chart.IsSingleAxis)
            {
                // Single Axis Selection
                //
                foreach (var i in indicies)
                {
                    dps = _chart.GetDataPointsFromXValue(i, ref pivot);
                    foreach (var d in dps)
                    {
                        this.SilentAddDataPoint(d);
                    }
                }
            }
            else
            {
                // 2D Chart Selection                
                //
                indicies.Sort();
                Single previousPivot = 0;
                ChartSelectionEntry entry = null;

                Axis y = _chart.GetYAxis();

                for (Int32 i = 0; i < indicies.Count; i++)
                {
                    dps = _chart.GetDataPointsFromXValue(indicies[i], ref pivot);
                    // An index with no points is skipped without ending the current entry, since
                    // merging compares pivots and not indices.
                    if (dps.Count == 0)
                    {
                        continue;
                    }

                    this.SilentAddDataPoints(dps);

                    // The null check covers the first pass, when previousPivot still holds its
                    // starting 0.
                    if (entry != null && pivot == (previousPivot + 1))
                    {
                        PointF endText = new PointF(pivot, (Single)y.Maximum);
                        entry.UpdateEndPoint(endText);
                        previousPivot = pivot;
                    }
                    else
                    {
                        entry = new ChartSelectionEntry(this);
                        entry.StartPoint = new PointF(pivot, (Single)y.Minimum);
                        entry.SelectionAxes = ChartSelectionAxis.X;
                        entry.UpdateEndPoint(new PointF(pivot, (Single)y.Maximum));

                        _entries.Add(entry);
                        previousPivot = pivot;
                    }
                }
            }

            return true;
        }

        public Boolean SetSelection(IEnumerable<MemberSlicer> members)
        {
            // Any backup is dropped here, so Selection reports the new points instead of the
            // backup.
            _backup = null;

            List<MemberRange> linked = new List<MemberRange>();
            List<Int32> locations = new List<Int32>();

            IMatrixRange mrange = null;
            DimensionRange drange;
            GridDocument gridDoc = _host.LinkedGridDocument;

            // Member positions are measured relative to the top of the horizontal panel, and those
            // offsets are passed on as X values for GetDataPointsFromXValue.
            PanelRange p = gridDoc.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            Rectangle boundary = p.GetRectangle();

            foreach (MemberSlicer mslicer in members.Where(mslicer => mslicer != null))
            {
                drange = gridDoc.Report.Matrix.GetDimensionRange(mslicer.Dimensionality);
                if (drange == null)
                {
                    continue;
                }

                // Each slicer's first parameter holds the member expressions; each one is looked
                // up by unique ID among the first slicer range's children, and expressions missing
                // from the grid are skipped.
                foreach (var item in from mexpr in ((IEnumerable)mslicer.Parameters[0].Value).OfType<IMemberExpression>()
                                     where drange.SlicerRanges[0].Children.TryGetValue(mexpr.UniqueID, out mrange)
                                     select mrange)
                {
                    if (item is MemberRange)
                    {
                        linked.Add(item as MemberRange);
                        locations.Add(item.Cells.FirstCell.GetRectangle().Top - boundary.Y);
                    }
                }
            }

            return SetSelection(locations);
        }

        public void BackupSelection(Boolean allowRebackup)
        {
            // With allowRebackup false, an existing non-empty backup is kept so that a second call
            // does not overwrite it.
            if (!allowRebackup)
            {
                if (_backup != null &&
                    !_backup.IsEmpty)
                {
                    return;
                }
            }

            // Selection returns the backup when there is one, so this call only builds groups from
            // live points when no non-empty backup exists.
            List<IMember> selection = Selection;
            if (selection.Count > 0)
            {
                _backup = SetTools.CreateGroups(selection, true);
                return;
            }

            // An empty collection, and not null, records that there was nothing selected.
            _backup = new SetCollection();
        }

        public void ClearBackup()
        {
            _backup = null;
        }

        public void RestoreSelection()
        {
            if (_backup == null)
            {
                return;
            }

            // An empty backup means the selection was empty, so the current one is cleared without
            // notification.
            if (_backup.Count == 0)
            {
                ClearSelection(false);
                return;
            }

            // A pending selection on the host takes priority, so the backup is discarded unused.
            if (_host.HasPendingSelection())
            {
                _backup = null;
                return;
            }

            List<MemberRange> linked = new List<MemberRange>();
            List<Int32> locations = new List<Int32>();

            IMatrixRange mrange;
            DimensionRange drange;
            GridDocument gridDoc = _host.LinkedGridDocument;

            PanelRange c = gridDoc.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            Rectangle boundary = c.GetRectangle();

            // Set when a backed-up dimension or member no longer exists in the grid, so the
            // restored selection differs and the document must be told.
            Boolean changed = false;
            foreach (Set set in _backup)
            {
                drange = gridDoc.Report.Matrix.GetDimensionRange(set.Dimensionality);
                if (drange == null)
                {
                    changed = true;
                    continue;
                }

                foreach (IMember m in set.Members.Members)
                {
                    if (!drange.SlicerRanges[0].Children.TryGetValue(m.UniqueID, out mrange))
                    {
                        changed = true;
                        continue;
                    }

                    if (mrange is MemberRange)
                    {
                        linked.Add(mrange as MemberRange);
                        locations.Add(mrange.Cells.FirstCell.GetRectangle().Top - boundary.Y);
                    }
                }
            }

            // The sequence is taken from the backup collection before SetSelection nulls the
            // _backup field.
            SetSelection(_backup.OfType<Set>().Select(s => s.Members));

            if (changed)
            {
                InvokeSelectionChangedOnDocument();
            }

            _backup = null;
        }

        private void InvokeSelectionChangedOnDocument()
        {
            // Executing the ChangeWidgetData command on the host is the single way this class
            // announces a changed selection.
            ChangeWidgetDataCommand command = _host.Root.IntelliApp.CreateContextCommand("ChangeWidgetData") as ChangeWidgetDataCommand;
            command.Execute(_host);
        }

        // ==================
        // Properties
        // ==================
        public Boolean SupportSelection
        {
            get
            {
                // Selection is off for 3D charts and for charts showing dummy data.
                Boolean allowChange = !_chart.Is3d && !_chart.ChartDoc.IsDummyData;

                PrismDocument root = _host.Root;
                // In a read-only document, selection is allowed only when the scope binding
                // permits changed or entered filters, or when the host has outgoing relations.
                if (allowChange && root.ReadOnly)
                {
                    allowChange = ((_host.ScopeBinding & (ScopeBindings.AllowChangedFilters |
                                                          ScopeBindings.AllowEnteredFilters)) != 0 ||
                                                          _host.Root.IntelliApp.HasOutgoingRelations(_host));
                }

                return allowChange;
            }
        }

        // ==================
        // Private methods
        // ==================
        private void SilentRemoveDataPoint(DataPoint dp)
        {
            // Silent methods change points and their attributes without marking the owner dirty or
            // notifying the document.
            _points.Remove(_chart.GetCoordinate(dp));
            dp.DeleteAttribute(_DataPointSelectionAtt);
            dp.DeleteAttribute(_PieDataPointSelectionAtt);
        }

        private void SilentAddDataPoint(DataPoint dp)
        {
            Point p = _chart.GetCoordinate(dp);
            // The indexer replaces an existing entry, so adding the same point twice leaves one
            // key.
            _points[p] = dp;
            dp.SetAttribute(_DataPointSelectionAtt, "1");
            dp.SetAttribute(_PieDataPointSelectionAtt, "true");
        }

        private void SilentAddDataPoints(List<DataPoint> dps)
        {
            for (Int32 i = 0; i < dps.Count; i++)
            {
                SilentAddDataPoint(dps[i]);
            }
        }

        private void SilentClearPoints()
        {
            // Values can be null after Deserialize, so attributes are removed only from linked
            // points.
            foreach (var p in _points)
            {
                if (p.Value != null)
                {
                    p.Value.DeleteAttribute(_DataPointSelectionAtt);
                    p.Value.DeleteAttribute(_PieDataPointSelectionAtt);
                }
            }

            _points.Clear();
        }

        private void SilentClearEntries()
        {
            // The in-progress entry is dropped with the committed ones so that drawing stops at
            // once.
            _entries.Clear();
            _currSelectionEntry = null;
        }

        private void SilentSelectPoints(List<DataPoint> points, Boolean updateCoordinates, Single newXStart, Single newXEnd)
        {
            // With no points to select, the in-progress entry is never added to _entries.
            if (points.Count == 0)
            {
                ClearSelection(false);
                return;
            }

            SilentAddDataPoints(points);
            if (updateCoordinates)
            {
                // Snaps the rectangle's X range to the pivot values the chart returned for the
                // chosen points.
                _currSelectionEntry.UpdateX(newXStart, newXEnd);
            }

            _entries.Add(_currSelectionEntry);
        }

        private Boolean TogglePieDataPoint(DataPoint dp)
        {
            // A click that hits no point clears any selection; the return value tells EndSelection
            // whether anything changed.
            if (dp == null)
            {
                Boolean c = HasSelection;
                if (c)
                {
                    ClearSelection(false);
                    _chart.Owner.MakeDirty(false);
                }

                return c;
            }

            Point p = _chart.GetCoordinate(dp);

            // A click on an already selected slice deselects it, and a click on any other slice
            // adds it, so several slices can be selected.
            if (_points.ContainsKey(p))
            {
                SilentRemoveDataPoint(dp);
            }
            else
            {
                SilentAddDataPoint(dp);
            }

            _chart.Owner.MakeDirty(false);
            return true;
        }

        // ==================
        // Public properties
        // ==================
        public List<IMember> Selection
        {
            get
            {
                // With no host there is no grid to map points to, so an empty list is returned.
                if (_host == null)
                {
                    return new List<IMember>(0);
                }

                // While a non-empty backup exists, its members are reported instead of the live
                // points.
                if (_backup != null && _backup.Count > 0)
                {
                    return new List<IMember>(_backup.OfType<Set>().SelectMany(s => ((IEnumerable)s.Members.Parameters[0].Value).OfType<IMember>()));
                }


                List<IMember> selection = new List<IMember>();
                GridDocument doc = _host.LinkedGridDocument;

                MatrixRangeCollection mc;
                // For each point, the key's X is read as a grid column and its Y as a grid row,
                // and the member ranges of both are collected. Calculated members are skipped, and
                // a member shared by several points is added once per point.
                foreach (KeyValuePair<Point, DataPoint> kvp in _points)
                {
                    mc = doc.Report.Matrix.GetRangeTupleByColumn(kvp.Key.X, RangeTypes.Members);
                    for (Int32 d = 0; d < mc.Count; d++)
                    {
                        if (!((mc[d] as MemberRange).Member is CalculatedMember))
                        {
                            selection.Add((mc[d] as MemberRange).Member);
                        }
                    }

                    mc = doc.Report.Matrix.GetRangeTupleByRow(kvp.Key.Y, RangeTypes.Members);
                    for (Int32 d = 0; d < mc.Count; d++)
                    {
                        if (!((mc[d] as MemberRange).Member is CalculatedMember))
                        {
                            selection.Add((mc[d] as MemberRange).Member);
                        }
                    }
                }

                return selection;
            }
        }

        internal ChartView Chart
        {
            get
            {
                return _chart;
            }

            set
            {
                // Built-in cursor selection is turned off so that dragging reaches only this
                // class.
                _chart = value;

                // disable X & Y cursor selection
                //
                _chart.ChartArea.CursorX.UserEnabled = false;
                _chart.ChartArea.CursorX.UserSelection = false;

                _chart.ChartArea.CursorY.UserEnabled = false;
                _chart.ChartArea.CursorY.UserSelection = false;

                // Returning here also skips subscribing to the chart events.
                if (_chart.ChartDoc.IsDummyData)
                {
                    return; // empty chart
                }

                // repopulate selection
                //
                for (Int32 s = 0; s < _chart.Series.Count; s++)
                {
                    for (Int32 dp = 0; dp < _chart.Series[s].Points.Count; dp++)
                    {
                        DataPoint p = _chart.Series[s].Points[dp];
                        // A point without x or y attributes cannot be mapped, so selection is
                        // cleared and disabled for this instance.
                        if (String.IsNullOrEmpty(p.GetAttribute("x")) ||
                            String.IsNullOrEmpty(p.GetAttribute("y")))
                        {
                            ClearSelection(false);
                            TEMP_SUPPORT_SELECTION = false;
                            return;
                        }

                        // Rebuilds _points from the SEL attributes already on the points, which
                        // also replaces the null values left by Deserialize.
                        if (!String.IsNullOrEmpty(p.GetAttribute(ChartDataSelection._DataPointSelectionAtt)))
                        {
                            Point k = _chart.GetCoordinate(p);
                            _points[k] = p;
                        }
                    }
                }

                // The handlers drop or clear the selection when the chart type or dimensions
                // change.
                _chart.ChartDimensionsModified += new ChartView.ChartDimensionsModifiedHandler(_chart_ChartDimensionsModified);
                _chart.ChartTypeModified += new ChartView.ChartTypeModifiedHandler(_chart_ChartTypeModified);
            }
        }

        internal ChartDocument Host
        {
            get
            {
                return _host;
            }

            set
            {
                _host = value;
            }
        }

        internal Boolean HasHost
        {
            get
            {
                // Both the chart and the host are needed before points can be mapped or drawn.
                return (_chart != null && _host != null);
            }
        }

        internal Boolean HasSelection
        {
            get
            {
                if (!HasHost)
                {
                    return false;
                }

                // Counts points only, so rectangles left in _entries do not count as a selection.
                return (_points.Count > 0);
            }
        }

        internal Boolean IsSelecting
        {
            get
            {
                return _isSelecting;
            }
        }

        internal Boolean CanStartSelection(Point p)
        {
            // Mirrors StartSelection's checks without changing any state.
            if (!TEMP_SUPPORT_SELECTION)
            {
                return false;
            }

            // if linked to another widget
            //
            if (_host.SelectionOrientation != SelectionOrientation.Data)
            {
                return false;
            }

            if (!HasHost)
            {
                return false;
            }

            if (!SupportSelection)
            {
                return false;
            }

            // The point is clamped to the chart bounds and flipped for chart types with swapped
            // axes before it is converted to values.
            p = _chart.RestrictToBounds(p);
            p = _chart.FlipPointAccordingToChartType(p);

            bool left, right, top, bottom;
            left = right = top = bottom = false;

            // The flags report on which side of the plotting area the point fell.
            _chart.AbsPointToValues(p, ref left, ref right, ref top, ref bottom);
            // On two-axis charts, presses on the left or bottom side or in any corner are refused;
            // presses inside the plot, on the right side or on the top side are accepted.
            if (!_chart.IsSingleAxis)
            {
                if (left)
                {
                    return false;
                }

                if (bottom)
                {
                    return false;
                }

                if ((left && top) || (left && bottom) || (right && top) || (right && bottom))
                {
                    return false;
                }
            }

            return true;
        }

        internal void StartSelection(Point p)
        {
            if (!TEMP_SUPPORT_SELECTION)
            {
                return;
            }

            if (!HasHost)
            {
                return;
            }

            // if linked to another widget
            //
            if (_host.SelectionOrientation != SelectionOrientation.Data)
            {
                return;
            }

            if (!SupportSelection)
            {
                return;
            }

            p = _chart.RestrictToBounds(p);
            p = _chart.FlipPointAccordingToChartType(p);

            bool left, right, top, bottom;
            left = right = top = bottom = false;

            PointF v = _chart.AbsPointToValues(p, ref left, ref right, ref top, ref bottom);
            if (!_chart.IsSingleAxis)
            {
                if (left)
                {
                    return;
                }

                if (bottom)
                {
                    return;
                }

                if ((left && top) || (left && bottom) || (right && top) || (right && bottom))
                {
                    return;
                }
            }

            // Single-axis charts need no rectangle; EndSelection toggles the clicked point.
            _isSelecting = true;
            if (_chart.IsSingleAxis)
            {
                return;
            }

            // A new drag replaces the old selection, and _selectionCleared lets EndSelection
            // report this even when nothing new is picked.
            if (_points.Count > 0)
            {
                _selectionCleared = true;
                ClearSelection(false);
            }

            _currSelectionEntry = new ChartSelectionEntry(this);
            // A press inside the plot starts at the Y-axis minimum so the rectangle runs from the
            // bottom of the plot.
            _outOfPlottingAreaSelection = left || right || top || bottom;
            if (!_outOfPlottingAreaSelection)
            {
                v.Y = (Single)_chart.GetYAxis().Minimum;
            }

            _currSelectionEntry.StartPoint = v;
            // A press on the right side or inside the plot selects along X, and a press on the top
            // side selects along Y.
            if (right || !_outOfPlottingAreaSelection)
            {
                // X Selection        
                _currSelectionEntry.SelectionAxes = ChartSelectionAxis.X;
            }
            else if (top)
            {
                // Y Selection
                _currSelectionEntry.SelectionAxes = ChartSelectionAxis.Y;
            }
        }

        internal void AppendSelection(Point p)
        {
            // Ignored unless StartSelection accepted the press.
            if (!_isSelecting)
            {
                return;
            }

            if (_chart.IsSingleAxis)
            {
                return;
            }

            // Marks that a drag happened, so EndSelection selects a range instead of treating the
            // press as a click.
            _updated = true;

            p = _chart.RestrictToBounds(p);
            p = _chart.FlipPointAccordingToChartType(p);

            // Only the end point moves; the start point stays where StartSelection set it.
            _currSelectionEntry.UpdateEndPoint(_chart.AbsPointToValues(p));
        }

        internal void EndSelection(Point currPos, Point mouseDownPoint)
        {
            if (!_isSelecting)
            {
                return;
            }

            Boolean selectionChanged = false;

            if (_chart.IsSingleAxis)
            {
                // GetDataPoint yields null when no point is under the cursor, and
                // TogglePieDataPoint then clears the selection.
                selectionChanged = TogglePieDataPoint(_chart.GetDataPoint(currPos));

            }
            else
            {
                // Point marks are cleared first, while committed rectangles stay in _entries until
                // ClearSelection runs.
                SilentClearPoints();

                Axis axis;
                Single pivot;
                List<DataPoint> dps;
                Single p1, p2;

                if (!_updated)
                {
                    // A click outside the plot without a drag only clears, and it counts as a
                    // change only if StartSelection had cleared something.
                    if (_outOfPlottingAreaSelection)
                    {
                        selectionChanged = _selectionCleared;
                        ClearSelection(false);
                    }
                    else
                    {
                        // Entire row/column selected (user selects legend or axis)
                        //
                        axis = _chart.GetYAxis();
                        // A click inside the plot selects the whole column: the rectangle spans
                        // the full Y axis and its X snaps to the pivot of the clicked value.
                        _currSelectionEntry.UpdateY((Single)axis.Minimum, (Single)axis.Maximum);

                        pivot = 0;
                        dps = _chart.GetDataPointsFromXValue(_currSelectionEntry.StartPoint.X, ref pivot);

                        SilentSelectPoints(dps, true, pivot, pivot);
                        selectionChanged = true;
                    }
                }
                else if (_currSelectionEntry.SelectionAxes == ChartSelectionAxis.Y)
                {
                    // make Y selection
                    //                        
                    p1 = p2 = 0;
                    // Y selections keep their dragged X extent, so false is passed to skip X
                    // snapping.
                    dps = _chart.GetDataPointsFromYValueRange(_currSelectionEntry.StartPoint.Y, _currSelectionEntry.EndPoint.Y, ref p1, ref p2);
                    SilentSelectPoints(dps, false, 0, 0);
                    selectionChanged = true;
                }
                else if (_currSelectionEntry.SelectionAxes == ChartSelectionAxis.X)
                {
                    // make x selection
                    //
                    p1 = p2 = 0;
                    // The pivots come back in the order p2, p1 and are passed to
                    // SilentSelectPoints as start and end in that order.
                    dps = _chart.GetDataPointsFromXValueRange(_currSelectionEntry.StartPoint.X, _currSelectionEntry.EndPoint.X, ref p2, ref p1);
                    SilentSelectPoints(dps, true, p2, p1);
                    selectionChanged = true;
                }
            }

            // Drag state is reset on every path so that the next press starts clean.
            _updated = false;
            _selectionCleared = false;
            _isSelecting = false;
            _outOfPlottingAreaSelection = false;
            _currSelectionEntry = null;

            if (selectionChanged)
            {
                InvokeSelectionChangedOnDocument();
            }
        }

        internal Boolean ClearSelection(Boolean invokeWidgetUpdate)
        {
            // Returns false without a host or without selected points; rectangles left in _entries
            // stay in place in that case.
            if (!HasHost)
            {
                return false;
            }

            if (_points.Count == 0)
            {
                return false;
            }

            // The backup goes too, so a later RestoreSelection cannot bring back what the user
            // cleared.
            ClearBackup();

            SilentClearPoints();
            SilentClearEntries();

            if (invokeWidgetUpdate)
            {
                InvokeSelectionChangedOnDocument();
            }

            return true;
        }

        internal void DrawDataSelection(Graphics g)
        {
            if (!HasHost)
            {
                return;
            }

            // Nothing is drawn for single-axis charts, while the chart dialog is open, or while a
            // top layer other than a ChartLayer is active.
            if (_entries.Count == 0 && _currSelectionEntry == null)
            {
                return;
            }

            if (_chart.IsSingleAxis)
            {
                return;
            }
            if (_chart.IsChartDialogOpen)
            {
                return;
            }

            if (_chart.Owner.TopLayerElement != null && !(_chart.Owner.TopLayerElement is ChartLayer))
            {
                return;
            }

            // Colours come from the theme's origin colour in HSL form.
            HSL hsl = HSL.RGB_to_HSL(_chart.Theme.Origin);

            // Committed rectangles get a very light, partly transparent fill with a tint (L 0.94,
            // alpha 140, chroma 0.2) and a dark 2-pixel outline (L 0.2). Smoothing is switched off
            // while they are drawn and then restored.
            if (_entries.Count > 0)
            {
                hsl.L = 0.94f;
                hsl.A = 140;
                hsl.Chroma = 0.2;

                Brush b = new SolidBrush(HSL.HSL_to_RGB(hsl));

                hsl = HSL.RGB_to_HSL(_chart.Theme.Origin);
                hsl.L = 0.2f;

                SmoothingMode prev = g.SmoothingMode;
                g.SmoothingMode = SmoothingMode.None;

                Pen p = CPens.GetPen(2f, HSL.HSL_to_RGB(hsl));
                for (Int32 s = 0; s < _entries.Count; s++)
                {
                    _entries[s].Draw(g, b, p);
                }

                g.SmoothingMode = prev;
                b.Dispose();
            }

            if (_currSelectionEntry != null)
            {
                // The rectangle being dragged uses an almost grey fill (chroma 0.03) and no
                // outline, so it differs from committed ones.
                hsl.L = 0.94f;
                hsl.A = 140;
                hsl.Chroma = 0.03;

                using (Brush b = new SolidBrush(HSL.HSL_to_RGB(hsl)))
                {
                    _currSelectionEntry.Draw(g, b);
                }
            }
        }

        internal void Deserialize(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            // The reader must be on the ChartSelection element. Each Read is expected to land on
            // the next element exactly as Serialize writes them.
            DeserializationException.VerifyNode(reader, _Root);

            // <ChartSelction>
            //
            reader.Read();
            // The count attribute is read from the Entries element.
            Int32 count = Int32.Parse(reader.GetAttribute(ChartDataSelection._CountAtt));
            if (count > 0)
            {
                // <Entries>
                //
                reader.Read();

                for (Int32 i = 0; i < count; i++)
                {
                    // Each ChartSelectionEntry constructor reads its own nodes from the reader.
                    _entries.Add(new ChartSelectionEntry(this, reader));
                }
            }

            // </Entries>
            //<Points>
            //
            reader.Read();
            // An empty Points element is written self-closing, so with a count of 0 only the two
            // closing reads below remain.
            count = Int32.Parse(reader.GetAttribute(ChartDataSelection._CountAtt));
            if (count > 0)
            {
                // <P>
                //
                reader.Read();

                for (Int32 i = 0; i < count; i++)
                {
                    // Only coordinates are stored, with null values; a repeated coordinate makes
                    // Dictionary.Add throw.
                    _points.Add(new Point(   Int32.Parse(reader.GetAttribute(ChartDataSelection._XAtt)), 
                                             Int32.Parse(reader.GetAttribute(ChartDataSelection._YAtt))), null);

                    // </P>
                    // <P>
                    //
                    reader.Read();
                }
            }

            // </Points>            
            // </ChartSelection>
            //
            reader.Read();
            // The two reads step past the Points end tag and the ChartSelection end tag.
            reader.Read();
        }

        internal void Serialize(XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            // Writes a ChartSelection element holding an Entries element with a count and the
            // entries, then a Points element with a count and one P element per key.
            writer.WriteStartElement(_Root);
            writer.WriteStartElement(_EntriesNode);
            writer.WriteAttributeString(_CountAtt, _entries.Count.ToString());
            for (Int32 i = 0; i < _entries.Count; i++)
            {
                _entries[i].Serialize(writer);
            }

            writer.WriteEndElement();

            writer.WriteStartElement(_PointsNode);
            writer.WriteAttributeString(_CountAtt, _points.Count.ToString());

            // Only the coordinate keys are saved; the DataPoints are relinked later through their
            // SEL attributes in the Chart setter.
            foreach (var p in _points)
            {
                writer.WriteStartElement(_PointNode);
                writer.WriteAttributeString(_XAtt, p.Key.X.ToString());
                writer.WriteAttributeString(_YAtt, p.Key.Y.ToString());
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        void _chart_ChartTypeModified(SeriesChartType prevType, SeriesChartType newType)
        {
            // With no selected points there is nothing to adjust; leftover rectangles are kept.
            if (!HasSelection)
            {
                return;
            }

            // Switching from a single-axis type to a two-axis type clears the selection and
            // notifies the document, because a set of toggled slices has no matching rectangles.
            if (_chart.IsSingleAxisSeries(prevType) && !_chart.IsSingleAxisSeries(newType))
            {
                // going from single axis type (pie) to multi-axis, clear selection
                //
                ClearSelection(true);
                return;
            }
            else if (!_chart.IsSingleAxisSeries(prevType) && _chart.IsSingleAxisSeries(newType))
            {
                // going from multi dimension pane chart to single dimension pane
                // remove pair selection (can no longer support pair selection for single dimensional chart pane)
                _entries.Clear();

            }
        }

        void _chart_ChartDimensionsModified(Boolean ChangedTo3D)
        {
            // SupportSelection is false for 3D charts, so switching to 3D clears the selection and
            // notifies the document.
            if (ChangedTo3D)
            {
                // clear all selections
                //
                ClearSelection(true);
            }
        }
    }
}
