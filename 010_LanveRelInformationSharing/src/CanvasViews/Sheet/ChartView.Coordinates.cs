/*
 * Converts between pixel positions, relative chart positions and axis values for the chart view,
 * finds data points by their X or Y values, and paints blue selection handles over the chart after
 * the owning canvas element draws. The painting and coordinate helpers depend on
 * ChartView_PostPaint having stored the latest chart paint arguments, because absolute positions
 * are computed through their chart graphics. Axis lookups fall back from the primary to the
 * secondary axis, and pie or doughnut charts make the value conversions return empty points.
 * Cloned series appearance is saved to and loaded from XML through a temporary chart's serializer,
 * and chart-type questions (stacked, bar, pie, 3D) are mostly answered from the first series.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using Drawing = System.Drawing;
using Drawing2D = System.Drawing.Drawing2D;
using Reflection = System.Reflection;
using QuestionComposition = Prism.Libraries.QuestionComposition;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    partial class ChartView
    {
        public WidgetHeaderPropagator HeaderPropagator
        {
            get
            {
                return oHeaderPropagator;
            }
        }

        /// <summary>
        /// The theme belongs to the chart document; the view keeps no copy of its own.
        /// </summary>
        public Runtime.AES.IntelliTheme.Theme Theme
        {
            get
            {
                return oChartDoc.Theme;
            }
        }

        #region Serialization

        /// <summary>
        /// Copies every cloned series of the document into a throwaway chart and serializes that
        /// whole chart, so the XML holds full series settings. Series come out in Hashtable
        /// enumeration order, which need not match the order they were added in.
        /// </summary>
        internal static void SaveClonedSeriesAppearance(XmlTextWriter xtw, Documents.ChartDocument doc)
        {
            Dundas.Charting.WinControl.Chart tempChart = new Dundas.Charting.WinControl.Chart();
            IDictionaryEnumerator id = doc.ClonedSeries.GetEnumerator();
            while (id.MoveNext())
            {
                try
                {
                    // A series whose Add throws is skipped silently and is missing from the saved
                    // XML.
                    tempChart.Series.Add(id.Value as Dundas.Charting.WinControl.Series);
                }
                catch (Exception)
                {
                }
            }
            tempChart.Serializer.Content = Dundas.Charting.WinControl.SerializationContent.All;
            tempChart.Serializer.Save(xtw);
            tempChart.Dispose();
        }

        /// <summary>
        /// Inverse of SaveClonedSeriesAppearance: loads the XML into a throwaway chart, then
        /// rebuilds ClonedSeries keyed by series name and records each series' index in
        /// ClonedSeriesPositions.
        /// </summary>
        internal static void LoadClonedSeriesAppearance(StringBuilder data, Documents.ChartDocument doc)
        {
            Dundas.Charting.WinControl.Chart tempChart = new Dundas.Charting.WinControl.Chart();
            tempChart.Serializer.Content = Dundas.Charting.WinControl.SerializationContent.All;
            System.IO.StringReader sr = null;

            try
            {
                sr = new System.IO.StringReader(data.ToString());
                tempChart.Serializer.Load(sr);

                // The table is replaced only after Load succeeded, so a failing load leaves the
                // existing ClonedSeries in place while the finally block still closes the reader.
                doc.ClonedSeries = new Hashtable();

                for (int i = 0; i < tempChart.Series.Count; i++)
                {
                    // Hashtable.Add throws on a duplicate series name, which ends the loop with
                    // the earlier entries already stored.
                    doc.ClonedSeries.Add(tempChart.Series[i].Name, tempChart.Series[i]);
                    doc.ClonedSeriesPositions.Add(tempChart.Series[i].Name, i);
                }

                tempChart.Dispose();
            }
            finally
            {
                if (sr != null)
                {
                    sr.Close();
                }
            }
        }

        #endregion

        private void Init_Drawing()
        {
            // We need this in such way since if there is no transparency in graphic element transparent backgroud flag causes redrawing of whole canvas an additional time!
            oOwner.UseImageCaching = true;
            // Selection handles are painted from this handler, so they are redrawn after each draw
            // of the owning element.
            oOwner.AfterDraw += oOwner_AfterDraw;
        }

        private void oOwner_AfterDraw(Visualization.Canvas.GraphicElements.GraphicElementBase sender, Visualization.Canvas.Common.ExtendedGraphics eg)
        {
            // The state is saved up front so every exit path below can restore the transforms
            // applied next.
            Drawing2D.GraphicsState gs = eg.Graphics.Save();
            // We need to move the drawing position since Chart draw with title and exclude border areas from its Rect.
            eg.Graphics.TranslateTransform(oOwner.BorderWidth, oOwner.TitleBottom);
            // Scales by the inverse of the zoom factor; for a zoom factor of 2 drawing is scaled
            // by 0.5.
            eg.Graphics.ScaleTransform(1 / Owner.ZoomFactor, 1 / Owner.ZoomFactor);
            // No handles are drawn while the control is attached to the canvas or while the canvas
            // is scaling, rendering or marked dirty.
            if (oOwner.IsControlAttachedToCanvas || Owner.IsScaling
              || Owner.MakeDirtyRequested || Owner.IsRendering || Owner.IsDirty)
            {
                eg.Graphics.Restore(gs);
                return;
            }

            // In toolbox mode we need to draw our selection no matter if this link is empty/not-empty, valid/invalid etc. 
            // draw this onlyt after the container has been invalidated and isn't any more, for some reason it does not draw anything, when it is the first control the user clicks on.
            oChartDoc.DataSelection.DrawDataSelection(eg.Graphics);
            // Read-only documents still show the data selection drawn above, but get no object
            // handles.
            if (oChartDoc.ReadOnly)
            {
                eg.Graphics.Restore(gs);
                return;
            }

            Dundas.Charting.WinControl.Axis a;
            Dundas.Charting.WinControl.Axis xAxis;

            a = GetYAxis();
            xAxis = GetXAxis();

            // Every corner below is built from these four axis bounds, so drawing stops if any of
            // them is NaN.
            if (double.IsNaN(a.Minimum) || double.IsNaN(a.Maximum) ||
                double.IsNaN(xAxis.Minimum) || double.IsNaN(xAxis.Maximum))
            {
                // Change made to avoid a crash when creating a chart from Toggle Reports.
                eg.Graphics.Restore(gs);
                return;
            }

            Drawing.Graphics g = eg.Graphics;
            Drawing.Pen blue = Runtime.Common.Drawing.CPens.GetPen(0, Drawing.Color.Blue);
            // && binds tighter than ||, so this branch takes a selected axis, or a custom label
            // whose GetAxis returns an axis.
            if (oSelectedChartObject is Dundas.Charting.WinControl.Axis || oSelectedChartObject is Dundas.Charting.WinControl.CustomLabel && (oSelectedChartObject as Dundas.Charting.WinControl.CustomLabel).GetAxis() != null)
            {
                Dundas.Charting.WinControl.Axis selectedAxis = null;
                if (oSelectedChartObject is Dundas.Charting.WinControl.Axis)
                {
                    selectedAxis = (oSelectedChartObject as Dundas.Charting.WinControl.Axis);
                }
                else
                {
                    Dundas.Charting.WinControl.CustomLabel customLabel = oSelectedChartObject as Dundas.Charting.WinControl.CustomLabel;
                    selectedAxis = customLabel.GetAxis();
                }
                // Each plot corner goes from axis values to relative position, is swapped for bar
                // charts, converted to absolute pixels and rounded, then shifted so the 5x5 handle
                // sits over the corner; a corner at (100, 50) starts its handle at (98, 48).
                Drawing.PointF leftUp = FlipPointAccordingToChartType(ValuesToRelativePoint(new Drawing.PointF((float)xAxis.Minimum, (float)a.Maximum)));
                leftUp = Drawing.Point.Round(RelativeToAbsolute(leftUp));
                leftUp.X -= 2;
                leftUp.Y -= 2;

                Drawing.PointF leftBottom = FlipPointAccordingToChartType(ValuesToRelativePoint(new Drawing.PointF((float)xAxis.Minimum, (float)a.Minimum)));
                leftBottom = Drawing.Point.Round(RelativeToAbsolute(leftBottom));
                leftBottom.X -= 2;
                leftBottom.Y -= 2;

                // Unlike the other three corners, this one shifts X by +2 instead of -2.
                Drawing.PointF rightUp = FlipPointAccordingToChartType(ValuesToRelativePoint(new Drawing.PointF((float)xAxis.Maximum, (float)a.Maximum)));
                rightUp = Drawing.Point.Round(RelativeToAbsolute(rightUp));
                rightUp.X += 2;
                rightUp.Y -= 2;

                Drawing.PointF rightBottom = FlipPointAccordingToChartType(ValuesToRelativePoint(new Drawing.PointF((float)xAxis.Maximum, (float)a.Minimum)));
                rightBottom = Drawing.Point.Round(RelativeToAbsolute(rightBottom));
                rightBottom.X -= 2;
                rightBottom.Y -= 2;

                // The axis is marked by two corners along its side: X at the bottom, Y on the
                // left, X2 at the top and Y2 on the right.
                if (selectedAxis.Name == ChartArea.AxisX.Name)
                {
                    // Each handle is a 5x5 blue outline with a 3x3 white fill one pixel inside it.
                    g.DrawRectangle(blue, leftBottom.X, leftBottom.Y, 5, 5);
                    g.FillRectangle(Drawing.Brushes.White, leftBottom.X + 1, leftBottom.Y + 1, 3, 3);
                    g.DrawRectangle(blue, rightBottom.X, rightBottom.Y, 5, 5);
                    g.FillRectangle(Drawing.Brushes.White, rightBottom.X + 1, rightBottom.Y + 1, 3, 3);
                }
                else if (selectedAxis.Name == ChartArea.AxisY.Name)
                {
                    g.DrawRectangle(blue, leftBottom.X, leftBottom.Y, 5, 5);
                    g.FillRectangle(Drawing.Brushes.White, leftBottom.X + 1, leftBottom.Y + 1, 3, 3);
                    g.DrawRectangle(blue, leftUp.X, leftUp.Y, 5, 5);
                    g.FillRectangle(Drawing.Brushes.White, leftUp.X + 1, leftUp.Y + 1, 3, 3);
                }
                else if (selectedAxis.Name == ChartArea.AxisX2.Name)
                {
                    g.DrawRectangle(blue, leftUp.X, leftUp.Y, 5, 5);
                    g.FillRectangle(Drawing.Brushes.White, leftUp.X + 1, leftUp.Y + 1, 3, 3);
                    g.DrawRectangle(blue, rightUp.X, rightUp.Y, 5, 5);
                    g.FillRectangle(Drawing.Brushes.White, rightUp.X + 1, rightUp.Y + 1, 3, 3);
                }
                else if (selectedAxis.Name == ChartArea.AxisY2.Name)
                {
                    g.DrawRectangle(blue, rightUp.X, rightUp.Y, 5, 5);
                    g.FillRectangle(Drawing.Brushes.White, rightUp.X + 1, rightUp.Y + 1, 3, 3);
                    g.DrawRectangle(blue, rightBottom.X, rightBottom.Y, 5, 5);
                    g.FillRectangle(Drawing.Brushes.White, rightBottom.X + 1, rightBottom.Y + 1, 3, 3);
                }
            }
            else if (oSelectedChartObject is Dundas.Charting.WinControl.Legend && Legends[0].Enabled) // we should draw the legend selection only when we have legend enabled
            {
                // The legend position is in relative units and is turned into pixels with the
                // stored paint arguments; the -3 and -2 offsets centre each handle on a corner, so
                // a left edge at 40 gives an outline starting at 37 and a fill starting at 38.
                Drawing.RectangleF legendRect = oChartPaintEventArgs.ChartGraphics.GetAbsoluteRectangle(Legends[0].Position.ToRectangleF());
                g.DrawRectangle(blue, legendRect.Left - 3, legendRect.Top - 3, 5, 5);
                g.FillRectangle(Drawing.Brushes.White, legendRect.Left - 2, legendRect.Top - 2, 3, 3);
                g.DrawRectangle(blue, legendRect.Right - 3, legendRect.Top - 3, 5, 5);
                g.FillRectangle(Drawing.Brushes.White, legendRect.Right - 2, legendRect.Top - 2, 3, 3);
                g.DrawRectangle(blue, legendRect.Right - 3, legendRect.Bottom - 3, 5, 5);
                g.FillRectangle(Drawing.Brushes.White, legendRect.Right - 2, legendRect.Bottom - 2, 3, 3);
                g.DrawRectangle(blue, legendRect.Left - 3, legendRect.Bottom - 3, 5, 5);
                g.FillRectangle(Drawing.Brushes.White, legendRect.Left - 2, legendRect.Bottom - 2, 3, 3);
            }
            else if (oSelectedChartObject is Dundas.Charting.WinControl.ChartArea)
            {
                // A selected chart area gets handles on all four plot corners, computed the same
                // way as for an axis.
                Drawing.PointF leftUp = FlipPointAccordingToChartType(ValuesToRelativePoint(new Drawing.PointF((float)xAxis.Minimum, (float)a.Maximum)));
                leftUp = Drawing.Point.Round(RelativeToAbsolute(leftUp));
                leftUp.X -= 2;
                leftUp.Y -= 2;

                Drawing.PointF leftBottom = FlipPointAccordingToChartType(ValuesToRelativePoint(new Drawing.PointF((float)xAxis.Minimum, (float)a.Minimum)));
                leftBottom = Drawing.Point.Round(RelativeToAbsolute(leftBottom));
                leftBottom.X -= 2;
                leftBottom.Y -= 2;

                Drawing.PointF rightUp = FlipPointAccordingToChartType(ValuesToRelativePoint(new Drawing.PointF((float)xAxis.Maximum, (float)a.Maximum)));
                rightUp = Drawing.Point.Round(RelativeToAbsolute(rightUp));
                rightUp.X += 2;
                rightUp.Y -= 2;

                Drawing.PointF rightBottom = FlipPointAccordingToChartType(ValuesToRelativePoint(new Drawing.PointF((float)xAxis.Maximum, (float)a.Minimum)));
                rightBottom = Drawing.Point.Round(RelativeToAbsolute(rightBottom));
                rightBottom.X -= 2;
                rightBottom.Y -= 2;


                g.DrawRectangle(blue, leftUp.X, leftUp.Y, 5, 5);
                g.FillRectangle(Drawing.Brushes.White, leftUp.X + 1, leftUp.Y + 1, 3, 3);
                g.DrawRectangle(blue, rightUp.X, rightUp.Y, 5, 5);
                g.FillRectangle(Drawing.Brushes.White, rightUp.X + 1, rightUp.Y + 1, 3, 3);
                g.DrawRectangle(blue, rightBottom.X, rightBottom.Y, 5, 5);
                g.FillRectangle(Drawing.Brushes.White, rightBottom.X + 1, rightBottom.Y + 1, 3, 3);
                g.DrawRectangle(blue, leftBottom.X, leftBottom.Y, 5, 5);
                g.FillRectangle(Drawing.Brushes.White, leftBottom.X + 1, leftBottom.Y + 1, 3, 3);
            }
            else if (oSelectedChartObject is Dundas.Charting.WinControl.DataPoint)
            {
                // For pie and doughnut series only the selected point gets a handle; for other
                // types every point of the last selected series does.
                bool single = false;
                if (oSelectedHitTestChartObject.Series.Type == Dundas.Charting.WinControl.SeriesChartType.Pie ||
                    oSelectedHitTestChartObject.Series.Type == Dundas.Charting.WinControl.SeriesChartType.Doughnut)
                {
                    single = true;
                }
                if (oLastSelectedSeriesName != null && oLastSelectedSeriesName.Length > 0)
                {
                    for (int i = 0; i < Series[oLastSelectedSeriesName].Points.Count; ++i)
                    {
                        Dundas.Charting.WinControl.DataPoint dp = Series[oLastSelectedSeriesName].Points[i];
                        if ((single && oSelectedChartObject == dp) || !single)
                        {
                            // Reflection takes the first non-public PointF field of the data point
                            // as its relative position; the inner loop stops after the first such
                            // field.
                            Reflection.FieldInfo[] fields = dp.GetType().GetFields(Reflection.BindingFlags.Instance | Reflection.BindingFlags.NonPublic);
                            foreach (Reflection.FieldInfo fi in fields)
                            {
                                if (fi.FieldType == typeof(Drawing.PointF))
                                {
                                    object o = fi.GetValue(dp);
                                    if (o == null)
                                    {
                                        break;
                                    }

                                    Drawing.PointF pt = oChartPaintEventArgs.ChartGraphics.GetAbsolutePoint((Drawing.PointF)o);
                                    // An empty or NaN position ends handle drawing for all
                                    // remaining points after restoring the graphics state.
                                    if (pt.IsEmpty || float.IsNaN(pt.X) || float.IsNaN(pt.Y))
                                    {
                                        eg.Graphics.Restore(gs);
                                        return;
                                    }
                                    Drawing.SizeF size = new Drawing.SizeF(5, 5);

                                    // The handle is centred on the point and rounded; a point at
                                    // (100.4, 50.6) gives a square starting at (98, 48).
                                    g.FillRectangle(Drawing.Brushes.White, (float)Math.Round(pt.X - size.Width / 2), (float)Math.Round(pt.Y - size.Height / 2), size.Width, size.Height);
                                    g.DrawRectangle(blue, (float)Math.Round(pt.X - size.Width / 2), (float)Math.Round(pt.Y - size.Height / 2), size.Width, size.Height);

                                    break;
                                }
                            }
                        }
                    }
                }
            }

            eg.Graphics.Restore(gs);
        }

        /// <summary>
        /// These arguments are used later by RelativeToAbsolute, GetAbsoluteLocation and the handle
        /// painting; until the first paint they are null.
        /// </summary>
        private void ChartView_PostPaint(object sender, Dundas.Charting.WinControl.ChartPaintEventArgs e)
        {
            oChartPaintEventArgs = e;
        }

        public Prism.Libraries.QuestionComposition.Data.Sets.SetCollection ColumnsSets
        {
            get
            {
                // The linked grid's report is read as a pivot grid and its column sets are
                // converted anew on each read, so callers get a fresh collection every time.
                return ArrayListToSetCollection((oChartDoc.LinkedGridDocument.Report as GridServices.PivotGrid).ColumnSets);
            }
        }

        public Prism.Libraries.QuestionComposition.Data.Sets.SetCollection RowsSets
        {
            get
            {
                return ArrayListToSetCollection((oChartDoc.LinkedGridDocument.Report as GridServices.PivotGrid).RowSets);
            }
        }

        public Prism.Libraries.QuestionComposition.Data.Sets.SetCollection BackgroundSets
        {
            get
            {
                return ArrayListToSetCollection((oChartDoc.LinkedGridDocument.Report as GridServices.PivotGrid).BackgroundSets);
            }
        }

        /// <summary>
        /// The output is sized to the input count; items that are not a Set become null entries
        /// because of the as cast.
        /// </summary>
        private static Prism.Libraries.QuestionComposition.Data.Sets.SetCollection ArrayListToSetCollection(ArrayList input)
        {
            Prism.Libraries.QuestionComposition.Data.Sets.SetCollection output = new Prism.Libraries.QuestionComposition.Data.Sets.SetCollection(input.Count);
            for (int j = 0; j < input.Count; j++)
            {
                output.Add(input[j] as Prism.Libraries.QuestionComposition.Data.Sets.Set);
            }
            return output;
        }

        public Dundas.Charting.WinControl.ChartArea ChartArea
        {
            get
            {
                return oChartArea;
            }
        }

        /// <summary>
        /// Falls back to the secondary X axis when the primary one is disabled, without checking
        /// whether the secondary one is enabled.
        /// </summary>
        internal Dundas.Charting.WinControl.Axis GetXAxis()
        {
            Dundas.Charting.WinControl.Axis xAxis = ChartArea.AxisX;
            if (xAxis.Enabled == Dundas.Charting.WinControl.AxisEnabled.False)
                xAxis = ChartArea.AxisX2;

            return xAxis;
        }

        /// <summary>
        /// Same fallback as GetXAxis, from the primary to the secondary Y axis.
        /// </summary>
        internal Dundas.Charting.WinControl.Axis GetYAxis()
        {
            Dundas.Charting.WinControl.Axis yAxis = ChartArea.AxisY;
            if (yAxis.Enabled == Dundas.Charting.WinControl.AxisEnabled.False)
                yAxis = ChartArea.AxisY2;

            return yAxis;
        }

        internal Drawing.PointF AbsPointToValues(Drawing.Point p)
        {
            bool x = false;
            // One local is passed for all four edge flags and then discarded, so callers of this
            // overload only get the clamped values.
            return AbsPointToValues(p, ref x, ref x, ref x, ref x);
        }

        /// <summary>
        /// Converts a pixel position to axis values and clamps them into the axis range, setting a
        /// flag for each edge that was crossed. Flags are only ever set to true, so callers must
        /// start them at false.
        /// </summary>
        internal Drawing.PointF AbsPointToValues(Drawing.Point p, ref bool top, ref bool bottom, ref bool left, ref bool right)
        {
            if (IsSingleAxis)
            {
                // Pie and doughnut charts have no value axes; an empty point is returned and no
                // flag is touched.
                return Drawing.PointF.Empty;
            }

            Dundas.Charting.WinControl.Axis yAxis = GetYAxis();
            Dundas.Charting.WinControl.Axis xAxis = GetXAxis();
            Drawing.PointF res = Drawing.PointF.Empty;

            try
            {
                res = new Drawing.PointF((float)xAxis.PixelPositionToValue(p.X), (float)yAxis.PixelPositionToValue(p.Y));
            }
            catch (Exception)
            {
                // If the conversion throws, the point is treated as lying past the bottom-left
                // corner and the axis minimums are returned.
                bottom = left = true;
                return new Drawing.PointF((float)xAxis.Minimum, (float)yAxis.Minimum);
            }

            // Clamping example: with an X axis of 0 to 10, a value of 12.3 becomes 10 and sets
            // right.
            if (res.X < xAxis.Minimum)
            {
                left = true;
                res.X = (float)xAxis.Minimum;
            }
            else if (res.X > xAxis.Maximum)
            {
                right = true;
                res.X = (float)xAxis.Maximum;
            }

            if (res.Y < yAxis.Minimum)
            {
                bottom = true;
                res.Y = (float)yAxis.Minimum;
            }
            else if (res.Y > yAxis.Maximum)
            {
                top = true;
                res.Y = (float)yAxis.Maximum;
            }

            return res;
        }

        internal Drawing.PointF ValuesToRelativePoint(System.Drawing.PointF p)
        {
            if (IsSingleAxis)
            {
                return Drawing.Point.Empty;
            }

            // GetPosition turns axis values into relative chart coordinates, which
            // RelativeToAbsolute can later turn into pixels.
            return new Drawing.PointF((float)GetXAxis().GetPosition(p.X), (float)GetYAxis().GetPosition(p.Y));
        }

        /// <summary>
        /// Before the first paint there are no stored chart graphics, so an empty point is returned
        /// instead of a conversion.
        /// </summary>
        internal Drawing.PointF RelativeToAbsolute(Drawing.PointF p)
        {
            if (oChartPaintEventArgs == null)
            {
                return Drawing.PointF.Empty;
            }

            return oChartPaintEventArgs.ChartGraphics.GetAbsolutePoint(p);
        }

        /// <summary>
        /// Get the coordinate the point has in the chart, he is well separated from the x and y values.
        /// </summary>
        /// <param name="dp">DataPoint</param>
        /// <returns>coordinates</returns>
        internal Drawing.Point GetCoordinate(Dundas.Charting.WinControl.DataPoint dp)
        {
            // The coordinate comes from the point's custom "x" and "y" attributes, not from its
            // values; int.Parse throws if either holds a non-integer.
            String xAttribute = dp.GetAttribute("x");
            String yAttribute = dp.GetAttribute("y");

            if (String.IsNullOrEmpty(xAttribute) || String.IsNullOrEmpty(yAttribute))
            {
                return Drawing.Point.Empty;
            }

            return new Drawing.Point(int.Parse(xAttribute), int.Parse(yAttribute));
        }

        /// <summary>
        /// Returns int.MinValue when the attribute is missing or not an integer, so callers use
        /// int.MinValue as "no X value"; a stored value of exactly int.MinValue cannot be told
        /// apart.
        /// </summary>
        internal int GetXValue(Dundas.Charting.WinControl.DataPoint dp)
        {
            int xVal = int.MinValue;

            String xValAtt = dp.GetAttribute(_DataPointXValueAtt);
            if (!String.IsNullOrEmpty(xValAtt) && !int.TryParse(xValAtt, out xVal))
            {
                xVal = int.MinValue;
            }

            return xVal;
        }

        internal Dundas.Charting.WinControl.DataPoint GetDataPoint(Drawing.Point pt)
        {
            // HitTest works in pixel coordinates; the result is null when the hit object is not a
            // data point.
            Dundas.Charting.WinControl.HitTestResult res = this.HitTest(pt.X, pt.Y);
            Dundas.Charting.WinControl.DataPoint dp = (res.Object as Dundas.Charting.WinControl.DataPoint);
            return dp;
        }

        /// <summary>
        /// Collects points on primary-axis series whose first Y value lies in the inclusive range,
        /// and returns the smallest and largest matching Y values, truncated to int, through the
        /// ref arguments.
        /// </summary>
        internal List<Dundas.Charting.WinControl.DataPoint> GetDataPointsFromYValueRange(double yValueStartCoord, double yValueEndCoord, ref float startIndex, ref float endIndex)
        {
            List<Dundas.Charting.WinControl.DataPoint> res = new List<Dundas.Charting.WinControl.DataPoint>();

            // The bounds may be given in either order; a range of 10 to 2 becomes yValStrt 10 and
            // yValEnd 2.
            double yValStrt = Math.Max(yValueEndCoord, yValueStartCoord);
            double yValEnd = Math.Min(yValueEndCoord, yValueStartCoord);
            // Get the start and end index
            int start = int.MaxValue;
            int end = int.MinValue;
            for (int i = 0; i < Series.Count; ++i)
            {
                // we should exclude series on secondary axis, when we calculate the lables on the primary
                if (Series[i].YAxisType == Dundas.Charting.WinControl.AxisType.Secondary)
                {
                    continue;
                }
                for (int j = 0; j < Series[i].Points.Count; ++j)
                {
                    Dundas.Charting.WinControl.DataPoint dp = Series[i].Points[j];
                    double dpYVal = dp.GetValueY(0);
                    if (dpYVal >= yValEnd && dpYVal <= yValStrt)
                    {
                        res.Add(dp);
                        // Math.Min mixes int and double, so the double result is truncated;
                        // matches of 3.7 and 8.2 give start 3 and end 8.
                        start = (int)Math.Min(start, dpYVal);
                        end = (int)Math.Max(end, dpYVal);
                    }
                }
            }

            // With no match, startIndex and endIndex receive int.MaxValue and int.MinValue
            // converted to float.
            startIndex = start;
            endIndex = end;
            return res;
        }

        /// <summary>
        /// Returns, per series, the first point whose X attribute equals the rounded coordinate,
        /// and writes that X value to index; index stays unchanged when nothing matches.
        /// </summary>
        internal List<Dundas.Charting.WinControl.DataPoint> GetDataPointsFromXValue(double xValueCoord, ref float index)
        {
            List<Dundas.Charting.WinControl.DataPoint> res = new List<Dundas.Charting.WinControl.DataPoint>();

            // Math.Round rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
            int xVal = (int)Math.Round(xValueCoord);

            for (int i = 0; i < Series.Count; ++i)
            {
                for (int j = 0; j < Series[i].Points.Count; ++j)
                {
                    int pointXValue = GetXValue(Series[i].Points[j]);
                    if (pointXValue != int.MinValue)
                    {
                        // The scan of a series stops at the first X value past the target, which
                        // relies on X values rising within each series.
                        if (pointXValue > xVal)
                        {
                            break;
                        }

                        if (pointXValue == xVal)
                        {
                            res.Add(Series[i].Points[j]);
                            index = pointXValue;

                            break;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Same search as GetDataPointsFromXValue, but each match is paired with the series it
        /// belongs to.
        /// </summary>
        internal List<KeyValuePair<Dundas.Charting.WinControl.Series, Dundas.Charting.WinControl.DataPoint>> GetDataPointsAndSeriesFromXValue(double xValueCoord, ref float index)
        {
            List<KeyValuePair<Dundas.Charting.WinControl.Series, Dundas.Charting.WinControl.DataPoint>> res = new List<KeyValuePair<Dundas.Charting.WinControl.Series, Dundas.Charting.WinControl.DataPoint>>();

            int xVal = (int)Math.Round(xValueCoord);

            for (int i = 0; i < Series.Count; ++i)
            {
                for (int j = 0; j < Series[i].Points.Count; ++j)
                {
                    int pointXValue = GetXValue(Series[i].Points[j]);
                    if (pointXValue != int.MinValue)
                    {
                        if (pointXValue > xVal)
                        {
                            break;
                        }

                        if (pointXValue == xVal)
                        {
                            res.Add(new KeyValuePair<Dundas.Charting.WinControl.Series, Dundas.Charting.WinControl.DataPoint>(Series[i], Series[i].Points[j]));
                            index = pointXValue;

                            break;
                        }
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// Collects points whose X attribute lies in the inclusive rounded range and returns the
        /// smallest and largest matching X values through the ref arguments; points without an X
        /// value are skipped.
        /// </summary>
        internal List<Dundas.Charting.WinControl.DataPoint> GetDataPointsFromXValueRange(double xValueStartCoord, double xValueEndCoord, ref float startIndex, ref float endIndex)
        {
            List<Dundas.Charting.WinControl.DataPoint> res = new List<Dundas.Charting.WinControl.DataPoint>();

            // The bounds are ordered and rounded; coordinates 4.4 and 1.6 give xValStrt 4 and
            // xValEnd 2.
            int xValStrt = (int)Math.Round(Math.Max(xValueEndCoord, xValueStartCoord));
            int xValEnd = (int)Math.Round(Math.Min(xValueEndCoord, xValueStartCoord));
            // Get the start and end index
            int start = int.MaxValue;
            int end = int.MinValue;
            for (int i = 0; i < Series.Count; ++i)
            {
                for (int j = 0; j < Series[i].Points.Count; ++j)
                {
                    Dundas.Charting.WinControl.DataPoint dp = Series[i].Points[j];
                    int xVal = GetXValue(Series[i].Points[j]);
                    if (xVal != int.MinValue)
                    {
                        if (xVal > xValStrt)
                        {
                            // As in the single-value search, a series is abandoned at the first X
                            // value beyond the upper bound.
                            break;
                        }

                        if (xVal >= xValEnd && xVal <= xValStrt)
                        {
                            res.Add(dp);
                            start = Math.Min(start, xVal);
                            end = Math.Max(end, xVal);
                        }
                    }
                }
            }

            // With no match, startIndex and endIndex receive int.MaxValue and int.MinValue
            // converted to float.
            startIndex = start;
            endIndex = end;
            return res;
        }

        /// <summary>
        /// Only the first series' type is checked; a chart with no series counts as not stacked.
        /// </summary>
        internal bool IsStacked
        {
            get
            {
                if (Series.Count == 0)
                {
                    return false;
                }

                return IsStackedSeries(this.Series[0].Type);
            }
        }

        internal bool IsStacked100
        {
            get
            {
                if (Series.Count == 0)
                {
                    return false;
                }

                return IsStacked100Series(this.Series[0].Type);
            }
        }

        /// <summary>
        /// Unlike IsStacked, this reads the document's chart element type rather than any series.
        /// </summary>
        internal bool IsSingleAxis
        {
            get
            {
                return IsSingleAxisSeries((Dundas.Charting.WinControl.SeriesChartType)oChartDoc.ChartElementType);
            }
        }

        internal bool IsStacked100Series(Dundas.Charting.WinControl.SeriesChartType sType)
        {
            return sType == Dundas.Charting.WinControl.SeriesChartType.StackedBar100 ||
                   sType == Dundas.Charting.WinControl.SeriesChartType.StackedColumn100 ||
                   sType == Dundas.Charting.WinControl.SeriesChartType.StackedArea100;
        }

        internal bool IsStackedSeries(Dundas.Charting.WinControl.SeriesChartType sType)
        {
            return sType == Dundas.Charting.WinControl.SeriesChartType.StackedColumn ||
                   sType == Dundas.Charting.WinControl.SeriesChartType.StackedColumn100 ||
                   sType == Dundas.Charting.WinControl.SeriesChartType.StackedBar ||
                   sType == Dundas.Charting.WinControl.SeriesChartType.StackedBar100 ||
                   sType == Dundas.Charting.WinControl.SeriesChartType.StackedArea ||
                   sType == Dundas.Charting.WinControl.SeriesChartType.StackedArea100;
        }

        internal bool IsSingleAxisSeries(Dundas.Charting.WinControl.SeriesChartType sType)
        {
            return sType == Dundas.Charting.WinControl.SeriesChartType.Pie ||
                   sType == Dundas.Charting.WinControl.SeriesChartType.Doughnut;
        }

        internal bool Is3d
        {
            get
            {
                return oChartArea.Area3DStyle.Enable3D;
            }
        }

        /// <summary>
        /// Returns false when there are no series, whatever the document's chart type is.
        /// </summary>
        internal bool IsPie
        {
            get
            {
                if (Series.Count == 0)
                {
                    return false;
                }

                return SeriesExtensions.IsPie((Dundas.Charting.WinControl.SeriesChartType)oChartDoc.ChartElementType);
            }
        }

        /// <summary>
        /// Axis-based data selection is offered only for 2D charts that are not pies.
        /// </summary>
        private bool SupportAxisDataSelection
        {
            get
            {
                return (!Is3d) && !IsPie;
            }
        }

        /// <summary>
        /// Decided by the first series only, like IsStacked.
        /// </summary>
        internal bool IsBar
        {
            get
            {
                if (Series.Count == 0)
                {
                    return false;
                }

                return Series[0].Type == Dundas.Charting.WinControl.SeriesChartType.Bar ||
                       Series[0].Type == Dundas.Charting.WinControl.SeriesChartType.StackedBar ||
                       Series[0].Type == Dundas.Charting.WinControl.SeriesChartType.StackedBar100;
            }
        }

        /// <summary>
        /// Bar types lay the category axis vertically, so X and Y are swapped to keep value-space
        /// points lined up with the drawn layout.
        /// </summary>
        internal Drawing.Point FlipPointAccordingToChartType(Drawing.Point p)
        {
            Drawing.Point flippedPoint = new Drawing.Point(p.X, p.Y);
            if (IsBar)
            {
                flippedPoint.X = p.Y;
                flippedPoint.Y = p.X;
            }

            return flippedPoint;
        }

        internal Drawing.PointF FlipPointAccordingToChartType(Drawing.PointF p)
        {
            Drawing.PointF flippedPoint = new Drawing.PointF(p.X, p.Y);
            if (IsBar)
            {
                flippedPoint.X = p.Y;
                flippedPoint.Y = p.X;
            }

            return flippedPoint;
        }

        /// <summary>
        /// Reads the non-public field at index 2 of the reflected field list as the point's
        /// relative position and converts it to rounded pixels; before the first paint an empty
        /// point is returned.
        /// </summary>
        private Drawing.Point GetAbsoluteLocation(Dundas.Charting.WinControl.DataPoint dp)
        {
            if (oChartPaintEventArgs == null)
            {
                return Drawing.Point.Empty;
            }

            Reflection.FieldInfo[] fis = dp.GetType().GetFields(Reflection.BindingFlags.Instance | Reflection.BindingFlags.NonPublic);
            Drawing.PointF pt = (Drawing.PointF)(fis[2].GetValue(dp));
            return Drawing.Point.Round(oChartPaintEventArgs.ChartGraphics.GetAbsolutePoint(pt));
        }

        private void Init_MouseHandling()
        {
            // Mouse-up handling is wired to the owning container rather than to the chart control.
            oOwner.MouseUpOnContainer += OnMouseUpOnContainer;
        }
        /// <summary>
        /// This method ensures there is no inconsistency between the coordinates passed and the actual size of the control.
        /// </summary>
        /// <param name="p">The coordinates to be restricted to bounds.</param>
        /// <returns>Point with unvalid coordinates reposioned to the largest/smallest accepted values.</returns>
        internal Drawing.Point RestrictToBounds(Drawing.Point p)
        {
            // Clamps each coordinate into the control, from 0 to size minus 1; with a height of
            // 200, (-5, 300) becomes (0, 199).
            Drawing.Point point = p;
            if (p.X < 0)
                point.X = 0;
            if (p.Y < 0)
                point.Y = 0;
            if (p.X >= Width)
                point.X = Width - 1;
            if (p.Y >= Height)
                point.Y = Height - 1;

            return point;
        }
    }
}
