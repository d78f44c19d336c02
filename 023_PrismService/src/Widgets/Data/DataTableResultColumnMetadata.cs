/*
 * Describes one result column by its index, panel item and user defined data set, together with
 * the list of column metadata it belongs to.
 */
using System.Collections.Generic;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Service.UDD;

namespace Prism.Service.Widgets.Data
{
	public class DataTableResultColumnMetadata
	{
		internal DataTableResultColumnMetadata(int columnIndex, DataPanelItem item, IUserDefinedDataSet udd, IList<DataTableResultColumnMetadata> context)
		{
			// A null context becomes a new empty list, so Context is never null.
			if (context == null)
			{
				context = new List<DataTableResultColumnMetadata>();
			}

			UDD = udd;
			Item = item;
			Context = context;
			ColumnIndex = columnIndex;
		}

		public bool IsValid
		{
			// True only when there is a UDD and its Header.Export is not null.
			get { return UDD != null && UDD.Header.Export != null; }
		}

		public DataPanelItem Item { get; private set; }

		public int ColumnIndex { get; private set; }

		public IList<DataTableResultColumnMetadata> Context { get; private set; }

		public IUserDefinedDataSet UDD { get; private set; }
	}
}
