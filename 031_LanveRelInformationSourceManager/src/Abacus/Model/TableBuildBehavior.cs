/*
 * Seven table build behaviors, numbered 0 to 6 in declared order.
 */
using System;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
    public enum TableBuildBehavior { Ignore, IgnoreIfExists, Sync, AccumulativeSync, Temporary, Tasks, TableExtension }
}
