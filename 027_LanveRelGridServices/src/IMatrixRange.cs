/*
 * Declares a drawn matrix range with its value and key, a data formatter key and data-bound style,
 * separate styles for current, selected, highlighted and default states, size, direction, cells
 * and a generation number; AddNewEmptyCell takes a SlicerInsertMode for the new cell's place.
 */
#region Using directives

#region .NET Framework 4


#endregion


#region Prism Enterprise Libraries

using LanveRel.InformationSourceManager.DataFormatting;

#endregion


#region Prism Enterprise Drawing Assembly

using LanveRel.GridServices.Matrix;

#endregion

#endregion

namespace LanveRel.GridServices
{
    public interface IMatrixRange
    {
        string DataFormetterKey { get; set; }
        DataBoundStyle DataBoundStyle { get; set; }

        string Value { get; set; }
        string Key { get; set;}

        Style CurrentStyle { get; set;}
        Style SelectionStyle { get; set; }
        Style HighlightStyle { get; set; }
        Style DefaultStyle { get; set; }

        int Width { get; set; }
        int Height { get; set; }

        bool Selected { get; set; }
        bool SpannedSelection { get; set; }
        bool Highlighted { get; set; }
        bool Overlapped { get; set; }

        LayoutDirection Direction { get; set; }

        Cells Cells { get; }

        RangeSelectionMode SelectionMode { get; set; }
        void AddNewEmptyCell(SlicerInsertMode insertMode);
        /// <summary>
        /// Declared here rather than through IDisposable, so a using statement rejects an
        /// IMatrixRange.
        /// </summary>
        void Dispose();

        int Generation { get; set; } 
    }
}
