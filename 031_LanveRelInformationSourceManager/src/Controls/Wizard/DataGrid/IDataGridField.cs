/*
 * Grid field with a settable name and visibility and a read-only Index.
 */
namespace LanveRel.InformationSourceManager.Controls.Wizard.DataGrid
{
    public interface IDataGridField
    {
        string Name { get; set; }
        bool Visable { get; set; }
        int Index { get; }
    }
}
