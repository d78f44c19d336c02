/*
 * Pads the series of a chart so that stacked chart types find the same categories in every series,
 * and strips that padding again for other types. AlignSeries gathers the distinct categories of
 * all series, sorts them, and rebuilds each series with a marked zero-valued placeholder wherever
 * the series lacks a category. UnAlignSeries removes the marked points. TypeChanged chooses
 * between the two through IsStackType and IsAligned, and the forcedAligned field carries across
 * calls whether padding was added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Dundas.Charting.WinControl;

namespace LanveRel.InformationSharing.CanvasViews.Sheet.Chart
{
    /// <summary>
    /// Aligns the series of a series chart so that every series has the same categories.
    /// </summary>
    public class SeriesAligner
    {
        public const string ALIGNATTRIBUTE = "Aligned";
        /// <summary>
        /// Set by AlignSeries, and by IsAligned when it meets a marked series; cleared by
        /// UnAlignSeries. TypeChanged reads it to decide whether padding must be stripped.
        /// </summary>
        private bool forcedAligned = false;

        public bool IsAligned(Dundas.Charting.WinControl.Chart chart)
        {
            // With zero or one series there is nothing to compare.
            if (chart.Series.Count < 2)
                return true;
            Series series = chart.Series[0];
            foreach (Series s in chart.Series)
            {
                // Each series is compared with the first, and a differing point count alone
                // settles that they are not aligned.
                if (s.Points.Count != series.Points.Count)
                    return false;
                // Reads the key "ALIGNED", which AlignSeries writes on the series.
                if (s["ALIGNED"] != null)
                {
                    // A marked series means AlignSeries has run, so the check stops here without
                    // comparing labels and records that padding exists.
                    forcedAligned = true;
                    return true;
                }
                // Points must match pairwise by position, on both axis label and X value.
                for (int i = 0; i < series.Points.Count; i++)
                {
                    if (!series.Points[i].AxisLabel.Equals(s.Points[i].AxisLabel))
                        return false;
                    if (series.Points[i].XValue != s.Points[i].XValue)
                        return false;
                }
            }            
            return true;
        }

        public void TypeChanged(Dundas.Charting.WinControl.Chart chart, SeriesChartType seriestype)
        {
            if (IsStackType(seriestype))
            {
                if (!IsAligned(chart))
                    AlignSeries(chart);
            }
            //Normal charts require no alignment.
            else
            {
                // Padding is stripped when forcedAligned is already set or when the series line
                // up; IsAligned may itself set forcedAligned on meeting a marked series.
                if (forcedAligned || IsAligned(chart))
                    UnAlignSeries(chart);
            }
        }

        internal bool IsStackType(SeriesChartType type)
        {
            switch (type)
            {
                case SeriesChartType.StackedArea100:
                    return true;
                case SeriesChartType.StackedBar100:
                    return true;
                case SeriesChartType.StackedColumn100:
                    return true;
                case SeriesChartType.StackedArea:
                    return true;
                case SeriesChartType.StackedBar:
                    return true;
                case SeriesChartType.StackedColumn:
                    return true;
                default:
                    return false;
            }
        }

        private bool IsChangeChartType(SeriesChartType type)
        {
            string typeName = type.ToString();
            if (typeName.Contains("SelectChart"))
                return true;
            return false;
        }

        public void AlignSeries(Dundas.Charting.WinControl.Chart chart)
        {                            
            // Distinct categories across all series. UniqueDataPoint equality uses the axis label
            // when it is non-empty and the X value otherwise, so Contains keeps only the first
            // point seen for each category.
            List<UniqueDataPoint> udps = new List<UniqueDataPoint>();
            foreach (Series series in chart.Series)
            {
                foreach (DataPoint dp in series.Points)
                {
                    UniqueDataPoint udp = new UniqueDataPoint();
                    udp.XVal = dp.XValue;
                    udp.YVals = (double[])dp.YValues.Clone();
                    udp.AxisLabel = dp.AxisLabel;
                    if (!udps.Contains(udp))
                        udps.Add(udp);
                }
            }
            // Sorting by label, or by X value for unlabeled points, fixes the category order every
            // series will share. Example: series A with Jan and Feb and series B with Feb and Mar
            // give Feb, Jan, Mar.
            udps.Sort();
            foreach (Series series in chart.Series)
            {
                // A fresh placeholder list for each series, one slot per category in sorted order,
                // so no DataPoint object is shared between series.
                List<DataPoint> uniqueDPs = CreateUniqueDPs(udps);                
                foreach (DataPoint dp in series.Points)
                {
                    UniqueDataPoint udp = new UniqueDataPoint();
                    udp.AxisLabel = dp.AxisLabel;
                    udp.XVal = dp.XValue;
                    udp.YVals = (double[])dp.YValues.Clone();
                    // The point's category is looked up in the sorted list and its clone replaces
                    // that slot's placeholder. In the example A becomes Feb, Jan and a zero Mar
                    // placeholder, and B becomes Feb, a zero Jan placeholder and Mar. Two points
                    // of one series with the same category land in the same slot, and the later
                    // one wins.
                    if (udps.Contains(udp))
                    {
                        int index = udps.IndexOf(udp);
                        // Clearing the marker before cloning keeps real points from being removed
                        // by UnAlignSeries, which drops only points whose marker is non-null.
                        dp["ALIGNED"] = null;
                        uniqueDPs[index] = dp.Clone();
                    }
                }
                // The series is rebuilt from the slot list, so its point count then equals the
                // number of distinct categories.
                series.Points.Clear();
                foreach (DataPoint dp in uniqueDPs)
                {
                    series.Points.Add(dp);
                }
                // This series-level marker is what IsAligned looks for.
                series["ALIGNED"] = ALIGNATTRIBUTE;
            }
            forcedAligned = true;
        }

        public void UnAlignSeries(Dundas.Charting.WinControl.Chart chart)
        {
            foreach (Series series in chart.Series)
            {
                // The index advances only when nothing was removed, because RemoveAt shifts the
                // next point into position i.
                for (int i = 0; i < series.Points.Count; )
                {
                    DataPoint dp = series.Points[i];
                    if (dp["ALIGNED"] != null)
                    {
                        series.Points.RemoveAt(i);
                        continue;
                    }
                    i++;
                }
            }
            forcedAligned = false;
        }

        /// <summary>
        /// Builds one placeholder per category, copying its label and X value, forcing the first Y
        /// value to zero and marking the point so UnAlignSeries can find it.
        /// </summary>
        private static List<DataPoint> CreateUniqueDPs(List<UniqueDataPoint> udps)
        {
            List<DataPoint> list = new List<DataPoint>();
            foreach (UniqueDataPoint udp in udps)
            {
                DataPoint dp = new DataPoint();
                dp.AxisLabel = udp.AxisLabel;
                dp.XValue = udp.XVal;
                dp.YValues = udp.YVals;
                dp.YValues[0] = 0.0;
                dp["ALIGNED"] = ALIGNATTRIBUTE;
                list.Add(dp);
            }
            return list;
	    }        
    }
}
