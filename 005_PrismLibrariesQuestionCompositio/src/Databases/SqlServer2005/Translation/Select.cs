/*
 * Builds one SQL Server SELECT statement as a tree of elements and renders it as text. Callers set
 * the flags (DISTINCT, TOP, PERCENT, INTO, WITH CUBE, no FROM) and the child elements: columns,
 * source table, WHERE, GROUP BY, HAVING and ORDER BY. StringValue then writes the clauses in fixed
 * SQL order and skips any child whose own Validation reports invalid. Validation checks only that
 * something is selected and that a source table exists unless NoFromClause is set. Clone and
 * ReferencesClone each build a new Select and copy the flags and child elements into it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer2005.Translation {

	/// <summary>
	/// Select element
	/// </summary>
	public class Select : Element, ISelect {

        #region Fields
        private bool distinct;
		private bool selectAll;
		/// <summary>
		/// useTop controls both TOP and PERCENT in StringValue; PERCENT is written only while this
		/// is also true.
		/// </summary>
		private bool useTop;

		/// <summary>
		/// Can only become true while useTop is true; the UsePercentInTop setter enforces this.
		/// </summary>
		private bool usePercentInTop;
		/// <summary>
		/// A single direction for the whole ORDER BY list; every item gets ASC or DESC from this
		/// one flag.
		/// </summary>
		private bool ascending;
		private bool useInto;
		private long top;
		private long offset;
        private bool useOffset;

		// parameters
		private IElement whereClause;
		private ElementCollection columns;
		private ElementCollection orderBy;
		private ElementCollection groupBy;
		
		/// <summary>
		/// Source for the FROM clause; null passes Validation only when noFromClause is true.
		/// </summary>
		private IElement structedTableName;
		private IElement inToClause;
		private IElement having;

        private bool useWithCube;
        /// <summary>
        /// Lets Validation accept a statement that has no source table.
        /// </summary>
        private bool noFromClause;

		#endregion

		#region Constructor
		/// <summary>
		/// Collections start empty rather than null, so StringValue, Validation and the clone
		/// methods can read Count without null checks. useTop, useInto, selectAll and top keep
		/// their defaults of false and 0.
		/// </summary>
		internal Select(string name):base()
		{
			this.distinct			= false;
			this.ascending			= false;
			this.usePercentInTop	= false;
            this.useWithCube = false;
			// Default the Where Clause
			this.whereClause		= null;			
			
			this.columns			= new ElementCollection();
			this.orderBy			= new ElementCollection();
			this.groupBy			= new ElementCollection();			

			this.Type = "Select"; // the strType must be the same as the file name (Select.xml)
			this.Name = name;

            OrderByDirections = new List<OrderByDirection>();
		}
		#endregion

        public List<OrderByDirection> OrderByDirections { get; set; }

		#region Properties

        public long Offset
        {
            get { return this.offset; }
            set { this.offset = value; }
        }

        public bool UseOffset
        {
            get { return this.useOffset; }
            set { this.useOffset = value; }
        }

        public bool AscendingOrder {
            get {return ascending;}
            set {ascending = value;}
        }

        public bool Distinct {
			get	{return distinct;}
			set	{distinct = value;}
		}

		public bool UseTop	{
			get	{return useTop;}
			set	{useTop	= value;}
		}

		public bool UseInTo	{
			get	{return useInto;}
			set	{useInto = value;}
		}

        public bool UseWithCube {
            get { return useWithCube; }
            set { useWithCube = value; }
        }

        public bool NoFromClause
        {
            get { return noFromClause; }
            set { noFromClause = value; }
        }

		public bool UsePercentInTop
		{
			get
			{
				return this.usePercentInTop;
			}
			// Setting true while UseTop is false throws ArgumentException, so set UseTop first;
			// setting false is always allowed.
			set
			{
				if (!UseTop)
					if (value)
						throw new System.ArgumentException("Cant use Percent if not using Top");
				this.usePercentInTop = value;
			}
		}

		/// <summary>
		/// If no columns are specified, the consumer sql element can set SelectAll to true.
		/// </summary>
		public bool SelectAll
		{
			// Any column present writes false back into the stored flag, so existing columns are
			// rendered instead of *. The flag stays false even if the columns are later removed,
			// until it is set again.
			get
			{
				if (this.Columns.Count > 0)
					this.selectAll = false;
				return selectAll;
			}
			set
			{
				this.selectAll = value;
			}
		}
		/// <summary>
		/// Where clause
		/// </summary>
		public IElement WhereClause
		{
			get
			{
				return whereClause;
			}
			set
			{
				this.whereClause = value;
			}
		}

		/// <summary>
		/// Structed table name for the element
		/// </summary>
		public IElement SructedTableName
		{
			get 
			{
				return structedTableName;
			}
			set
			{
				structedTableName = value;
			}
		}

		/// <summary>
		/// Structed table name for the insert
		/// </summary>
		public IElement InToClause
		{
			get
			{
				return inToClause;
			}
			set
			{
				inToClause = value;
			}
		}
		/// <summary>
		/// Having for Group by
		/// </summary>
		public IElement Having
		{
			get
			{
				return having;
			}
			set
			{
				having = value;
			}
		}

		/// <summary>
		/// Select columns
		/// </summary>
		public ElementCollection Columns
		{
			get
			{
				return columns;
			}
			set
			{
				// Assigning a null collection turns on SelectAll and stores an empty collection.
				if (value == null)
					this.SelectAll = true;

				columns = value ?? new ElementCollection();
			}
		}

		/// <summary>
		/// Elements collection for Order By
		/// </summary>
		public ElementCollection OrderBy
		{
			get
			{
				return orderBy;
			}
			set
			{
				orderBy = value;
			}
		}

		/// <summary>
		/// Elements collection for Group By
		/// </summary>
		public ElementCollection GroupBy
		{
			get
			{
				return groupBy;
			}
			set
			{
				groupBy = value;
			}
		}
		public long Top
		{
			get
			{
				return top;
			}
			set
			{
				this.top = value;
			}
		}
		/// <summary>
		/// Element validation
		/// </summary>
		public override ElementValidation Validation
		{
			// Example: SelectAll false with zero columns is invalid. One column, NoFromClause true
			// and no table is valid. The result is written into the inherited validation object
			// and that same object is returned.
			get
			{
				// Select All OR at least one column and Structed Table Name must appear
                if ((!SelectAll && this.Columns.Count == 0) ||
                    (!NoFromClause && this.SructedTableName == null))
                {
					validation.Valid = false;
				}
				else
				{
					validation.Valid = true;
				}
				return validation;
			}
			set 
			{
                // Assignment goes to the base property; the getter above recomputes Valid on every
                // read.
                base.Validation = value;
            }
		}
		#endregion
		
		#region Public Methods

		/// <summary>
		/// Returns a string representation of the Sql statement
		/// </summary>
		public override string StringValue()
		{
			// try to return value even if invalid
			int dummyRefsCount = this.References.Count;

			// Clauses are appended in SQL order: SELECT, DISTINCT, TOP, PERCENT, columns, INTO,
			// FROM, WHERE, GROUP BY, WITH CUBE, HAVING, ORDER BY.
			StringBuilder sb = new StringBuilder();

			// select add all columns
			sb.Append("SELECT ");

			if (this.Distinct)
				sb.Append("DISTINCT ");

			// TOP
			if (this.UseTop)
				sb.Append("TOP " + this.Top + " ");

			// PERCENT in TOP
			if (this.UseTop && this.usePercentInTop)
				sb.Append(" PERCENT ");
			
			// * takes precedence over the column list. With neither, the literal NO_COLUMNS is
			// written, so an invalid statement still produces text.
			if (this.SelectAll)
				sb.Append("* ");
			else if (Columns.Count != 0)
				ColumnBuilder(sb, Columns, "",0);
			else
				sb.Append("NO_COLUMNS");

			// INTO
			if (useInto)
			{
				// INTO needs both the UseInTo flag and a non-null InToClause; if either is
				// missing, the clause is left out.
				if (this.InToClause != null)
					sb.Append(" INTO " + this.InToClause.StringValue());
			}

			// Table name
			if (this.structedTableName != null)
			{
				// An invalid table element drops the whole FROM clause instead of writing an empty
				// one.
				if (this.structedTableName.Validation.Valid)
				{
					sb.Append(" FROM ");
					sb.Append(this.structedTableName.StringValue());
				}
			}

			// Where Clause
			if (this.WhereClause != null)
			{
				if (this.WhereClause.Validation.Valid)
				{
					sb.Append(" WHERE ");
					sb.Append(this.WhereClause.StringValue());
				}
			}
			
			// Group By
			if (this.GroupBy.Count > 0)
			{
				sb.Append(" GROUP BY ");
				ColumnBuilder(sb, GroupBy, "",0);
			}
			

            // Written whenever the flag is set, even when GROUP BY is empty.
            if (useWithCube)
            {
                sb.Append(" WITH CUBE ");
            }

			// Having
			if (this.Having != null)
			{
				if (this.Having.Validation.Valid)
				{
					sb.Append(" HAVING ");
					sb.Append(this.Having.StringValue());
				}
			}
			// Ordery By
			if (this.OrderBy.Count > 0)
			{
				sb.Append(" ORDER BY ");
					
				StringBuilder orderStringBuilder = new StringBuilder();

				// One direction applies to every item. Example: columns a and b with
				// AscendingOrder false give "ORDER BY a DESC, b DESC ", with a trailing space from
				// ColumnBuilder.
				if (this.AscendingOrder)
					ColumnBuilder(orderStringBuilder,OrderBy,"ASC",0);
				else
					ColumnBuilder(orderStringBuilder, OrderBy, "DESC", 0);

				sb.Append(orderStringBuilder.ToString());
            }

            return sb.ToString();
		}
        /// <summary>
        /// Create a copy of select columns
        /// </summary>
        /// <returns>ElementCollection</returns>
        public ElementCollection ColumnsClone()
        {
            SqlServer2005ElementFactory factory = SqlServer2005ElementFactory.getSqlServerElementFactory();

            ElementCollection columnsCollection = new ElementCollection();

            // Each column is cloned through ICloneable, so a column type that does not implement
            // it throws InvalidCastException. Name (when non-null), Type and UniqueName are then
            // copied again from the source onto the clone.
            for (int i = 0; i < this.Columns.Count; i++)
            {
                IElement tempColCloned = null;
                if (this.Columns[i] is CalculatedColumn)
                {
                    tempColCloned = (ICalculatedColumn)((ICloneable)Columns[i]).Clone();
                }
                else
                {
                    tempColCloned = (IElement)((ICloneable)Columns[i]).Clone();
                }
                if (this.Columns[i].Name != null)
                    tempColCloned.Name = Columns[i].Name;
                tempColCloned.Type = this.Columns[i].Type;
                tempColCloned.UniqueName = this.Columns[i].UniqueName;
                columnsCollection.Add(tempColCloned);
            }
            return columnsCollection;
        }

        /// <summary>
        /// Create a copy of select group by
        /// </summary>
        /// <returns>ElementCollection</returns>
        public ElementCollection GroupByClone()
        {
            ElementCollection groupByCollection = new ElementCollection();

            for (int i = 0; i < this.GroupBy.Count; i++)
            {

                IElement tempGroupByCloned = null;
                // A CalculatedColumn is rebuilt through its constructor from the source Value and
                // Name, and TypesExplorer, UniqueName, Type and UseDeclaration are carried over.
                // Any other element is cloned via ICloneable.
                if (this.GroupBy[i] is CalculatedColumn)
                {
                    tempGroupByCloned = new CalculatedColumn(((CalculatedColumn)this.GroupBy[i]).Value, ((CalculatedColumn)this.GroupBy[i]).Name);
                    tempGroupByCloned.TypesExplorer = GroupBy[i].TypesExplorer;

                    tempGroupByCloned.UniqueName = ((CalculatedColumn)GroupBy[i]).UniqueName;
                    tempGroupByCloned.Type = ((CalculatedColumn)GroupBy[i]).Type;
                    ((CalculatedColumn)tempGroupByCloned).UseDeclaration = ((CalculatedColumn)GroupBy[i]).UseDeclaration;
                }
                else
                {
                    tempGroupByCloned = (IElement)((ICloneable)GroupBy[i]).Clone();
                }
                // Name is copied even when it is null, unlike in ColumnsClone.
                tempGroupByCloned.Name = GroupBy[i].Name;
                tempGroupByCloned.Type = GroupBy[i].Type;
                tempGroupByCloned.UniqueName = GroupBy[i].UniqueName;

                groupByCollection.Add(tempGroupByCloned);
            }

            return groupByCollection;
        }

        /// <summary>
        /// Create a copy of select order by
        /// </summary>
        /// <returns>ElementCollection</returns>
        public ElementCollection OrderByClone()
        {
            ElementCollection orderByCollection = new ElementCollection();

            for (int i = 0; i < this.OrderBy.Count; i++)
            {

                IElement tempOrderByCloned = null;
                // Same rebuild rules as GroupByClone, and the items keep their source order, so
                // the rendered ORDER BY positions match.
                if (this.OrderBy[i] is CalculatedColumn)
                {
                    tempOrderByCloned = new CalculatedColumn(((CalculatedColumn)this.OrderBy[i]).Value, ((CalculatedColumn)this.OrderBy[i]).Name);
                    tempOrderByCloned.TypesExplorer = OrderBy[i].TypesExplorer;

                    tempOrderByCloned.UniqueName = ((CalculatedColumn)OrderBy[i]).UniqueName;
                    tempOrderByCloned.Type = ((CalculatedColumn)OrderBy[i]).Type;
                    ((CalculatedColumn)tempOrderByCloned).UseDeclaration = ((CalculatedColumn)OrderBy[i]).UseDeclaration;
                }
                else
                {
                    tempOrderByCloned = (IElement)((ICloneable)OrderBy[i]).Clone();
                }
                tempOrderByCloned.Name = OrderBy[i].Name;
                tempOrderByCloned.Type = OrderBy[i].Type;
                tempOrderByCloned.UniqueName = OrderBy[i].UniqueName;
                orderByCollection.Add(tempOrderByCloned);
            }

            return orderByCollection;
        }
		#endregion

        #region Private Methods

        /// <summary>
        /// Recursive join starting at index; each valid item is appended with the suffix, and ", "
        /// is placed before the next item only when that item is valid. Example with suffix "DESC" and
        /// columns a, b: "a DESC, b DESC". Calling this with an empty collection throws, so callers
        /// check Count first.
        /// </summary>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, String columnSuffix, int index)
        {
            // Every item gets the suffix after a space.
            if ((columns.Count - index) == 1)
            {
                // The last item always gets a space and the suffix, so an empty suffix leaves a
                // trailing space, e.g. "b ". An invalid last item writes nothing.
                if (columns[index].Validation.Valid)
                    sb.Append(columns[index].StringValue() + " " + columnSuffix);
                return sb;
            }
            else
            {
                // Earlier items add " suffix" only when the suffix is non-empty, so GROUP BY and
                // select lists get no trailing space between items.
                if (columns[index].Validation.Valid)
                    sb.Append(columns[index].StringValue() + (columnSuffix.Length > 0 ? " " + columnSuffix : ""));

                // A separator is written only when the helper check at this index passes and the
                // next item is valid, so no comma appears before an invalid item.
                if (index + 1 < (columns.Count) && Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid)
                    sb.Append(", ");

                // Recursion goes one level per item, so the call depth equals the collection size.
                ColumnBuilder(sb, columns, columnSuffix, index + 1);
                return sb;
            }
        }
        #endregion
        #region ICloneable Members

        public override object Clone()
		{           
            // Constructing from Name gives the copy empty collections and default flags before
            // anything is copied.
            Select newElement = new Select(Name);
            newElement.TypesExplorer = TypesExplorer;
            
            newElement.Distinct = Distinct;
			// SelectAll is copied before the columns. Once cloned columns are assigned, the getter
			// resets it to false, matching the source's rendered form.
			newElement.SelectAll = SelectAll;
			newElement.AscendingOrder = AscendingOrder;
			newElement.Top = Top;
			// UseTop must be assigned before UsePercentInTop; in the other order the setter would
			// throw whenever PERCENT is on.
			newElement.UseTop = UseTop;
			newElement.Tag = Tag;
			newElement.UsePercentInTop = UsePercentInTop;
			if (InToClause != null) newElement.InToClause = (IElement)InToClause.Clone();
			Databases.Translation.Helpers.CopySelectOptions(this, newElement);

            //Struct Table Name
			if (this.SructedTableName != null)
                newElement.SructedTableName = (IElement)((ICloneable)SructedTableName).Clone();

            if (this.Type != null && this.Type != "")
                newElement.Type = this.Type;

            //Where Clause
            if (this.WhereClause != null && this.WhereClause.Validation.Valid)
                newElement.WhereClause = (IElement)((ICloneable)this.WhereClause).Clone();
            
            // columns clone
            newElement.Columns = this.ColumnsClone();
            // Group By Clone
            newElement.GroupBy = this.GroupByClone();
            // Order By Clone
            newElement.OrderBy = this.OrderByClone();

			if (this.Having != null)
				newElement.Having = (IElement)((ICloneable)Having).Clone();
			return newElement;
		}
		#endregion

		#region IReferenceable Members

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {           
            // Works like Clone, but rebuilds every child through its own ReferencesClone with the
            // same referencesList and index, and also copies this element's References.
            Select newElement = new Select(Name);
            newElement.TypesExplorer = TypesExplorer;
            
            newElement.Distinct = Distinct;
			newElement.SelectAll = SelectAll;
			newElement.AscendingOrder = AscendingOrder;
			newElement.Top = Top;
			newElement.UseTop = UseTop;
			newElement.Tag = Tag;
			// As in Clone, UseTop is already set here, so copying PERCENT cannot throw.
			newElement.UsePercentInTop = UsePercentInTop;
			if (InToClause != null) newElement.InToClause = InToClause.ReferencesClone(referencesList, index);
			Databases.Translation.Helpers.CopySelectOptions(this, newElement);

			for (int i = 0; i < this.References.Count; i++)
			{
				newElement.References.Add(((IElement)References[i]).ReferencesClone(referencesList, index));
			}

            if (this.SructedTableName != null)
                newElement.SructedTableName = this.SructedTableName.ReferencesClone(referencesList, index);

            if (this.Type != null && this.Type != "")
                newElement.Type = this.Type;

            if (this.WhereClause != null)
                newElement.WhereClause = this.WhereClause.ReferencesClone(referencesList, index);

            for (int i = 0; i < this.Columns.Count; i++)
            {

                IElement tempColCloned = null;
                if (this.Columns[i] is CalculatedColumn)
                {
                   tempColCloned = (ICalculatedColumn)this.Columns[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    tempColCloned = this.Columns[i].ReferencesClone(referencesList, index);
                }
                if (this.Columns[i].Name != null)
                    tempColCloned.Name = this.Columns[i].Name;
                tempColCloned.Type = this.Columns[i].Type;
                tempColCloned.UniqueName = this.Columns[i].UniqueName;
                
                // Clones are added to the empty collections created by the constructor instead of
                // replacing them.
                newElement.Columns.Add(tempColCloned);
            }
           
            for (int i = 0; i < this.GroupBy.Count; i++)
            {
                IElement tempColCloned = null;
                if (this.GroupBy[i] is CalculatedColumn)
                {
                    tempColCloned = (ICalculatedColumn)this.GroupBy[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    tempColCloned = this.GroupBy[i].ReferencesClone(referencesList, index);
                }
                tempColCloned.Name = this.GroupBy[i].Name;
                tempColCloned.Type = this.GroupBy[i].Type;
                tempColCloned.UniqueName = this.GroupBy[i].UniqueName;

                newElement.GroupBy.Add(tempColCloned);
            }
            for (int i = 0; i < this.OrderBy.Count; i++)
            {

                IElement tempColCloned = null;
                if (this.OrderBy[i] is CalculatedColumn)
                {
                    tempColCloned = ((ICalculatedColumn)this.OrderBy[i]).ReferencesClone(referencesList, index);
                }
                else
                {
                    tempColCloned = this.OrderBy[i].ReferencesClone(referencesList, index);
                }
                tempColCloned.Name = this.OrderBy[i].Name;
                tempColCloned.Type = this.OrderBy[i].Type;
                tempColCloned.UniqueName = this.OrderBy[i].UniqueName;
                newElement.OrderBy.Add(tempColCloned);
            }

			if (this.Having != null)
				newElement.Having = Having.ReferencesClone(referencesList, index);

			// The lookup uses the original element as key. When index contains it, the new copy is
			// appended to referencesList.
			if (index.Contains(this))
				referencesList.Add(newElement);

			return newElement;
		}

		#endregion

		#region IElementProvider Members

		/// <summary>
		/// Returns null; the explicit ISerialize.Serialize below writes nothing to the writer.
		/// </summary>
		public String Serialize()
		{
			return null;
		}

        void ISerialize.Serialize(System.IO.StreamWriter writer)
        {
        }

        #endregion
    }
}
