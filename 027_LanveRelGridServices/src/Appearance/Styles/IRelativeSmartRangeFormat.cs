/*
 * Adds an outline-rectangle overload taking a matrix range and a point to the parameterless one
 * inherited from ISmartRangeFormat.
 */
#region Using directives

#region .NET Framework 4

using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.GridServices.Matrix;
using Prism.Runtime.Common.Drawing.Theme;

#endregion

#endregion

namespace LanveRel.GridServices.Appearance.Styles
{
    public interface IRelativeSmartRangeFormat : ISmartRangeFormat
    {
        Rectangle GetOutlineRectangle(IMatrixRange range, Point point);
    }
}
