/*
 * Callback signature for changing a grid column's CSV type, taking the column and its new
 * CSVDataType.
 */
using System.Windows.Forms;
using Prism.Libraries.QuestionComposition.Databases.CSV;

namespace LanveRel.InformationSourceManager.Controls.Wizard.DataGrid
{
    public delegate void ChangeCsvColumnType(DataGridViewColumn col, CSVDataType newFieldType);
}
