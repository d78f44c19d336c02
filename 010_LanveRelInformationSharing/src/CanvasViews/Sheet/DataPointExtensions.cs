/*
 * Extension methods linking chart data points back to the grid report. A point carries string
 * attributes: "SEL" marks selection, and "x" and "y" hold the column and row of its report matrix
 * cell. These attributes are used to fetch the cell's value range or a member of a given
 * dimension.
 */
using System;
using System.Linq;
using Dundas.Charting.WinControl;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public static class DataPointExtensions
    {
        public static bool IsSelected(this DataPoint dpoint)
        {
            if (dpoint == null)
                return false;

            // A point counts as selected only when the attribute is exactly "1".
            var attr = dpoint.GetAttribute("SEL");
            return attr == "1";
        }

        public static ValueRange GetValueRange(this DataPoint dpoint, GridDocument griddoc)
        {
            int x;
            // A missing or non-numeric attribute parses to 0, so the lookup falls back to the
            // first column or row.
            int.TryParse(dpoint.GetAttribute("x"), out x);
            int y;
            int.TryParse(dpoint.GetAttribute("y"), out y);
            // The matrix is indexed row first; the result is null when that cell is not a
            // ValueRange.
            return griddoc.Report.Matrix[y, x] as ValueRange;
        }

        /// <summary>
        /// Gets the member of the given dimension for a data point, optionally creating it from the axis label.
        /// </summary>
        public static IMember GetMember(this DataPoint dpoint,
                                        bool tryCreate,
                                        GridDocument griddoc,
                                        IDimension dimension,
                                        IFormatProvider p, string format)
        {
            if (tryCreate)
            {
                // The axis label is tried first; a null or empty member falls through to the
                // matrix lookup.
                var ms = dimension.CreateMembers(new[] { dpoint.AxisLabel }, p, format);
                var m1 = ms.FirstOrDefault();
                if (m1 != null && !m1.IsEmpty())
                    return m1;
            }

            int x;
            int.TryParse(dpoint.GetAttribute("x"), out x);
            int y;
            int.TryParse(dpoint.GetAttribute("y"), out y);
            var m2 = griddoc.Report.Matrix.GetRangeTupleByColumn(x, RangeTypes.Members);
            var m3 = griddoc.Report.Matrix.GetRangeTupleByRow(y, RangeTypes.Members);
           
            // Members from the point's column and row are merged without duplicates. The first
            // non-calculated member of the requested dimension wins, or null if none matches.
            var entry = (from range in m2.Union<IAssignable>(m3).OfType<IMember>()
                    where !(range is CalculatedMember) && range.ParentDimension == dimension
                    select range).FirstOrDefault();
            return entry;

        }
    }
}
