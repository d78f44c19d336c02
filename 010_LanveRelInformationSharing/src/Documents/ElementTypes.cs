/*
 * Numeric codes naming each kind of canvas element, from grids and charts to combo boxes and
 * slicers.
 */
using System;

namespace LanveRel.InformationSharing.Documents
{
    [Flags]
    public enum ElementTypes
    {
        None = 0,
        GridWtfIsThis = 0x000001,
        Pivot = 0x000002,
        /// <summary>
        /// 3 equals GridWtfIsThis | Pivot, so HasFlag(Pivot) is true for Tabular.
        /// </summary>
        Tabular = 0x000003,
        Chart = 0x000A,
        Rectangle = 0x0015,
        RTB = 0x001E,
        Label = 0x0025,
        Image = 0x0046,
        MembersComboBox = 0x0029,
        TextSearch = 0x001F,
        DateComboBox = 0x002A,
        ListBox = 0x0028,
        Indicator = 0x003C,
        dtTree = 0xD8,
        DateTime = 0x50,
        TextButton = 0x5a,

        WidgetV2 = 0x207,

        Slicer = 0x64,
        Edge = 0x65,
    }
}
