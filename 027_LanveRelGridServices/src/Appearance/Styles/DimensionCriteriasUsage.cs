#region Using directives

#region .NET Framework 4

using System;

#endregion


#region Prism Enterprise Libraries

using LanveRel.InformationSourceManager.DataFormatting;

#endregion

#endregion

namespace LanveRel.GridServices.Appearance.Styles
{
    [Flags]
    public enum DimensionCriteriasUsage : int
    {
        /// <summary>
        /// None is its own bit (1), not 0, so a zero value has no name here.
        /// </summary>
        None      = 1,
        Starting  = 2,
        Ending    = 4,
        Dimensions = 8,
        All       = 64 //Starting | Ending | Dimensions = 2 + 4 + 8 = 14, but for the future, let 64 be All
    }
}
