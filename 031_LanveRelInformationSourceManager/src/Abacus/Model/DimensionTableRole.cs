/*
 * Flags for dimension table roles, which combine bitwise, e.g. StringIndexing|MergedColumns = 5.
 */
using System;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    [Flags]
    public enum DimensionTableRole { None = 0x0, StringIndexing = 0x1, DateTimeTable = 0x2, MergedColumns = 0x4 }
}
