using System;

namespace LanveRel.InformationSharing.CanvasViews.Sheet.Chart
{
    /// <summary>
    /// A unique data point for series.
    /// </summary>
    public class UniqueDataPoint : IComparable
    {
        public string AxisLabel;
        public double XVal;
        public double[] YVals;

        /// <summary>
        /// Compares datapoints in an attempt to sort them.
        /// Axislabels are sorted first followed by values.
        /// This attempts to create a nice ordering of datapoints
        /// for later use in alignment.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            if (obj is UniqueDataPoint)
            {
                UniqueDataPoint sdp = obj as UniqueDataPoint;
                // With labels, points compare as strings, e.g. "Feb" sorts before "Jan"; without
                // labels they are ordered numerically by X value.
                if (AxisLabel != null && AxisLabel.Length > 0)
                {                    
                    return AxisLabel.CompareTo(sdp.AxisLabel);
                }
                else
                {
                    return XVal.CompareTo(sdp.XVal);                    
                }
            }
            // Any non-UniqueDataPoint sorts after this one.
            return -1;
        }

        public override bool Equals(object obj)
        {
            if (obj is UniqueDataPoint)
            {
                UniqueDataPoint sdp = obj as UniqueDataPoint;
                if (AxisLabel != null && AxisLabel.Length > 0)
                {
                    return AxisLabel.Equals(sdp.AxisLabel);                    
                }
                else
                {
                    return XVal.Equals(sdp.XVal);
                }
            }
            return false;
        }

        public override int GetHashCode()
        {
            // Object's hash is kept, so equal points can have different hashes; only list lookups
            // by Equals use this type.
            return base.GetHashCode();
        }
    }
}
