/*
 * Navigator entry for a table, exposing its metadata as a Table, which reads null when the
 * metadata is something else.
 */
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
	public class TableNavigatorTableViewModel : TableNavigatorMetadataViewModel
	{
		public TableNavigatorTableViewModel(TableNavigatorViewModel tableNavigatorViewModel,
		Table table) : base(tableNavigatorViewModel, table)
		{
		}

		public Table Table
		{
			get { return Metadata as Table; }
		}
	}
}
