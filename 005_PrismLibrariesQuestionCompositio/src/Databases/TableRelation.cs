namespace Prism.Libraries.QuestionComposition.Databases
{
	using System;
	using Prism.Runtime.Common.Collections;
	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
	
	/// <summary>
	/// This is a dictionary element that encaplusates a table relation.
	/// A table relation describes the primary key - foreign key relation between two SQL tables.
	/// </summary>
	public class TableRelation : IDictionaryElement
	{
		private string parentTable;
		private string childTable;
		private string[] parentCols;
		private string[] childCols;

		/// <summary>
		/// c'tor.
		/// </summary>
		/// <param name="parentTable">The name of the table that is the root of the relation.(PK Table)</param>
		/// <param name="childTable">The name of the table that is pointed by the parentTable (FK Table</param>
		/// <param name="parentCols">The columns that define the primary key in the parent table.</param>
		/// <param name="childCols">The columns that define the forgion key in the child table.</param>
		public TableRelation(string parentTable, string childTable,
			string [] parentCols, string []childCols)
		{
			// Both table names must be non-null, and both column arrays must have at least one
			// entry. The setters below enforce the same rule for the arrays.
			if  ( parentTable == null )
				throw new ArgumentNullException ("parentTable");

			if  ( childTable == null )
				throw new ArgumentNullException ("childTable");

			if  ( parentCols == null || parentCols.Length == 0 )
				throw new ArgumentException ("parentCols null or empty.");

            if (childCols == null || childCols.Length == 0)
				throw new ArgumentException ("childCols null or empty.");

			this.parentTable = parentTable;
			this.childTable  = childTable ;
			// The arrays are stored by reference, so a caller that later edits an array also
			// changes this relation.
			this.parentCols  = parentCols ;
			this.childCols   = childCols  ;

		}

		/// <summary>
		/// Gets the name of the parent table of the relation.
		/// </summary>
		public string ParentTable
		{
			get
			{
				return (parentTable);
			}
		}

		/// <summary>
		/// Gets the name of the child table, used to identify the relation.
		/// </summary>
		public string ChildTable
		{
			get
			{
				return (childTable);
			}
		}

		/// <summary>
		/// Gets/Sets the columns in the parent table, each element containes the column name.
		/// </summary>
		public string[] ParentCols
		{
			get
			{
				return (parentCols);
			}
			set
			{
				if  ( value == null || value.Length == 0 )
					throw new ArgumentException ("parentCols null or empty.");
				parentCols = value;
			}
		}

		/// <summary>
		/// Gets/Sets the columns in the child table, each element containes the column name.
		/// </summary>
		public string[] ChildCols
		{
			get
			{
				return (childCols);
			}
			set
			{
				if  ( value == null || value.Length == 0 )
					throw new ArgumentException ("childCols null or empty.");
				childCols=value;
			}
        }

        /// <summary>
        /// The child table is the dictionary key, so a dictionary can hold only one relation for
        /// each child table.
        /// </summary>
        object IDictionaryElement.Key
        {
            get
            {
                return (this.ChildTable);
            }
        }
    }    
}
