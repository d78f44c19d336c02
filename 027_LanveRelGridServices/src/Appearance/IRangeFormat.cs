/*
 * A comparable format for grid ranges: besides IFormat's key, rank and style, it carries the
 * ranges it covers, start and end strings, a RangeTypes value and the selection mode it was
 * applied with.
 */
#region Using directives

#region .NET Framework 4

using System;

#endregion

#endregion

namespace LanveRel.GridServices.Appearance
{
    public interface IRangeFormat : IComparable, Styles.IFormat
    {
        MatrixRangeCollection ParticipatingRanges { get; set; }
        
        bool IsSpanned { get;}
        bool IsGeneratedBySmartFormat { get; set; }

        string Start { get; }
        string End { get; }

        // drilling range type (Member-Members-Values)
        RangeTypes Type { get; }

        bool IsDefaultFormat { get; }

        string PartialKey { get; }

        Style Style { get; set; }

        /// <summary>
        /// A flag set, so several modifications combine with bitwise OR.
        /// </summary>
        RangeFormatModification Modifications { get; set; }

        RangeSelectionMode AppliedRangeSelectionMode { get; set; }

        object Clone();

    }
}
