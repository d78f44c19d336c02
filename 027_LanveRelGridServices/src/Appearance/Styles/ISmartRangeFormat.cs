/*
 * A themed range format that tests a range at a point via Evaluate, with a Prepare call and an
 * outline rectangle.
 */
#region Using directives

#region .NET Framework 4

using System.Drawing;

#endregion

#endregion

namespace LanveRel.GridServices.Appearance.Styles
{
    public interface ISmartRangeFormat : IThemedRangeFormat
    {
        bool Evaluate(IMatrixRange range, Point position);

        Rectangle GetOutlineRectangle();

        void Prepare();
    }
}
