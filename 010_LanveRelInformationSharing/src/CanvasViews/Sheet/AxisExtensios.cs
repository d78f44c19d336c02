/*
 * Extension predicates that tell whether a chart axis is horizontal or vertical, treating the
 * primary and secondary axis of each direction alike.
 */
using System;
using Dundas.Charting.WinControl;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public static class AxisExtensios
    {
        public static bool IsX(this Axis axis)
        {
            return axis.Type == AxisName.X || axis.Type == AxisName.X2;
        }

        public static bool IsY(this Axis axis)
        {
            return axis.Type == AxisName.Y || axis.Type == AxisName.Y2;
        }
    }
}
