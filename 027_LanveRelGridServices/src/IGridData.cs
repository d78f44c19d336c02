/*
 * A grid data source fed record by record through OnNewRecord, with member and slicer tables and a
 * value range, and finished with OnPopulationDone; it also holds attached adapters, axes and a
 * PopulationDone event.
 */
#region Using directives

#region .NET Framework 4

using System.Collections;

#endregion

#endregion

namespace LanveRel.GridServices
{
    /// <summary>
    /// A separate type from EventHandler, though its parameters match.
    /// </summary>
    public delegate void GridPopulationDoneHandler(object sender,
    System.EventArgs e);

    public interface IGridData
    {
        string Key { get; }
        ArrayList DataAdapters { get; }

        bool IncludeEmptyValues { get; set; }
        object EmptyValue { get; set; }

        void AttachNewAdapter(IGridDataAdapter dataAdapter);

        void RefreshSlicers();
        void ClearData();
        void ClearSlicers();

        void OnNewRecord(Hashtable recordTable, Hashtable slicerTable, ValueRange valueRange);
        void OnPopulationDone();

        GridAxis[] GetAvailableAxes();
        GridAxis GetAxis(int index);

        void PopulateFromMatrix();

        event GridPopulationDoneHandler PopulationDone;
    }
}
