using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases
{
	/// <summary>
	/// Result of mapping source data onto a table: the built table plus the items that failed to
	/// map. Both are stored as given, without null checks or copying.
	/// </summary>
	public class TableResult
	{
		#region Member Variables

		/// <summary>
		/// The generated table built upon mapping.
		/// </summary>
		ITable table;

		/// <summary>
		/// ErroneousRowItem's that arised whilst mapping the source data to the given map.
		/// </summary>
		IList<ErroneousRowItem> errorneousItems;

		#endregion

		#region Construction

		/// <summary>
		/// Initializes a new instance of the <see cref="TableResult"/> class.
		/// </summary>
		/// <param name="table">
		/// The generated table built upon mapping.
		/// </param>
		/// <param name="errorneousItems">
		/// ErroneousRowItem's that arised whilst mapping the source data to the given map.
		/// </param>
		internal TableResult(ITable table, IList<ErroneousRowItem> errorneousItems)
		{
			this.table = table;
			this.errorneousItems = errorneousItems;	
		}

		#endregion

		#region Methods & Properties

		/// <summary>
		/// The generated table built upon mapping.
		/// </summary>
		public ITable Table
		{
			get{return this.table;}
		}

		/// <summary>
		/// ErroneousRowItem's that arised whilst mapping the source data to the given map.
		/// </summary>
		public IList<ErroneousRowItem> ErrorneousItems
		{
			get{return errorneousItems;}
		}

		#endregion
	}
}
