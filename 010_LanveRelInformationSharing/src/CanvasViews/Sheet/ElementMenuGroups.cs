/*
 * Combinable flags choosing element menu groups; Settings | Data equals 6.
 */
using System;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    [Flags]
    public enum ElementMenuGroups
    {
        None = 0,
        Settings = 2,
        Data = 4
    }
}
