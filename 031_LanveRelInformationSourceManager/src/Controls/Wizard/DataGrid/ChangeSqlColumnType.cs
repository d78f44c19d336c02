/*
 * Callback signature that gives a grid column its new SqlDbType, shaped like ChangeCsvColumnType.
 */
using System.Data;
using System.Windows.Forms;

namespace LanveRel.InformationSourceManager.Controls.Wizard.DataGrid
{
    public delegate void ChangeSqlColumnType(DataGridViewColumn col, SqlDbType newFieldType);
}
