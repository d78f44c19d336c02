/*
 * Bit flags for query panels that can be combined, for example rows | measures = 0x5.
 */
using System;

namespace Prism.Web.AppServices.Jaql
{
    [Flags]
    public enum QueryPanels
    {
        none = 0x0,
        rows = 0x1,
        columns = 0x2,
        measures = 0x4,
        scope = 0x8
    }
}
