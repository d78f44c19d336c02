/*
 * Wizard data grid contract: an IDbReader source, a settable NumberOfRowsToShow and a list of
 * IDataGridField entries.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases;

namespace LanveRel.InformationSourceManager.Controls.Wizard.DataGrid
{
    public interface IDataGrid
    {
        IDbReader dataReader { get; }
        int NumberOfRowsToShow { get; set; }
        List<IDataGridField> Fields { get; }
    }
}
