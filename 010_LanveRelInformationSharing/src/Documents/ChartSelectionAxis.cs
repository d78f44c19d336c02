/*
 * Flags for chart axes to select; X | Y2 gives 9.
 */
using System;

namespace LanveRel.InformationSharing.Documents
{
    [Flags]
    public enum ChartSelectionAxis
    {
        None = 0,
        X = 1,
        Y = 2,
        X2 = 4,
        Y2 = 8
    }
}
