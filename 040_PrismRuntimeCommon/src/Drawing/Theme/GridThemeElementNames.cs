namespace Prism.Runtime.Common.Drawing.Theme
{
	/// <summary>
	/// Values 0 to 11 in declared order; inserting a member renumbers every later element.
	/// </summary>
	public enum GridThemeElementNames
	{
		WholeReport,
		Header,
		Body,
		Values,
		RowStripes,
		ColumnStripes,
		RowSubTotals,
		ColumnSubTotals,
		RowGrandTotals,
		ColumnGrandTotals,
		RowDimensions,
		ColumnDimensions,
		// Other names of the elements above.
		RowStripe = RowStripes,
		ColumnStripe = ColumnStripes,
		ValueRange = Values,
		/// <summary>No known element.</summary>
		Unknown = 12,
		// The header rows and columns, and the row and column dimension fields.
		HeaderRowColumn = Header,
		ColumnField = ColumnDimensions,
		RowField = RowDimensions
	}
}
