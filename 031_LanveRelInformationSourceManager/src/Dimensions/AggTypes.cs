/*
 * Byte-sized aggregation flags; e.g. Sum|Max = 4 + 32 = 36, and None is 0.
 */
using System;

namespace LanveRel.InformationSourceManager.Dimensions
{
    [Flags]
    public enum AggTypes : byte { None = 0, Count = 1, DistinctCount = 2, Sum = 4, Average = 8, Min = 16, Max = 32 }
}
