/*
 * Models a SQL SELECT statement as a node in an element tree and renders it as query text. Callers
 * set flags, clause elements and column collections through properties. StringValue then writes
 * them in a fixed clause order, rendering each child through its own StringValue and mostly
 * skipping children whose Validation reports invalid. Clone deep-copies the clauses.
 * ReferencesClone copies them through each child's ReferencesClone, passing along the caller's
 * list and index. The UsePercentInTop setter reads UseTop, so UseTop has to be set before it.
 */
using System;
using System.Collections;
using System.Text;
using Prism.Runtime.Common.Graphs;
using Prism.Runtime.UAS.AbstractLanguage;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce.Translation
{
	public class Select : Element, ISelect
	{
		bool distinct;
		bool selectAll;
		bool useTop;
		bool usePercentInTop;
		bool ascending;
		bool useInto;
		long top;
        long offset;
        bool useOffset;
		/// <summary>
		/// Optional filter. StringValue writes it only when it is non-null and its own Validation
		/// is valid.
		/// </summary>
		IElement whereClause;
		ElementCollection columns;
		ElementCollection orderBy;
		ElementCollection groupBy;
        /// <summary>
        /// Source for the FROM clause. Validation requires it unless noFromClause is set, and
        /// StringValue writes it only when it validates.
        /// </summary>
        IElement structedTableName;
		IElement inToClause;
		IElement having;
		bool useWithCube;

        public List<OrderByDirection> OrderByDirections { get; set; }

        public long Offset
        {
            get
            {
                return offset;
            }
            set
            {
                offset = value;
            }
        }

        public bool UseOffset
        {
            get
            {
                return useOffset;
            }
            set
            {
                useOffset = value;
            }
        }

		/// <summary>
		/// When true, a missing table no longer makes Validation fail. StringValue does not read
		/// this flag; it decides on FROM only from the table element.
		/// </summary>
		bool noFromClause;

		/// <summary>
		/// The three collections start empty, so the count checks in StringValue and the clone
		/// loops work until a caller replaces a collection.
		/// </summary>
		internal Select(string name) 
		{
            distinct = false;
            ascending = false;
            usePercentInTop = false;
            useWithCube = false;
            whereClause = null;
            columns = new ElementCollection();
            orderBy = new ElementCollection();
            groupBy = new ElementCollection();
            Type = "Select";
            Name = name;
            OrderByDirections = new List<OrderByDirection>();
		}

		public bool AscendingOrder
		{
			set
			{
				this.ascending = value;
			}
			get
			{
				return this.ascending;
			}
		}

		public bool Distinct
		{
			get
			{
				return distinct;
			}
			set
			{
				this.distinct = (bool) value;
			}
		}

		public bool UseTop
		{
			get
			{
				return useTop;
			}
			set
			{
				useTop = (bool) value;
			}
		}

		public bool UseInTo
		{
			set
			{
				this.useInto = value;
			}
			get
			{
				return this.useInto;
			}
		}

		public bool UseWithCube
		{
			set
			{
				this.useWithCube = value;
			}
			get
			{
				return this.useWithCube;
			}
		}

		/// <summary>
		/// Setting true throws only while UseTop is false; setting false always succeeds. Clearing
		/// UseTop later does not reset this flag, but StringValue checks both flags before it
		/// writes PERCENT.
		/// </summary>
		public bool UsePercentInTop
		{
			set
			{
				if(!UseTop)
				{
					if(value)
					{
						throw new ArgumentException("Cant use Percent if not using Top");
					}
				}
				this.usePercentInTop = value;
			}
			get
			{
				return usePercentInTop;
			}
		}

		public bool SelectAll
		{
			set
			{
				selectAll = value;
			}
			get 
			{
				// Having any column overrides the flag and also stores false. For example,
				// SelectAll = true followed by adding one column makes this getter return false
				// from then on, even if the column is later removed.
				if(Columns.Count > 0)
				{
					selectAll = false;
				}
				return selectAll;
			}
		}

		public bool NoFromClause
		{
			set
			{
				this.noFromClause = value;
			}
			get
			{
				return this.noFromClause;
			}
		}

		public IElement WhereClause
		{
			get
			{
				return whereClause;
			}
			set
			{
				whereClause = value;
			}
		}

		public IElement SructedTableName
		{
			get
			{
				return structedTableName;
			}
			set
			{
				this.structedTableName = value;
			}
		}

		public IElement InToClause
		{
			get
			{
				return this.inToClause;
			}
			set
			{
				this.inToClause = value;
			}
		}

		public IElement Having
		{
			get
			{
				return this.having;
			}
			set
			{
				this.having = value;
			}
		}

		public ElementCollection Columns
		{
			get
			{
				return columns;
			}
			set
			{
				// A null collection turns on SelectAll and is stored as an empty collection, as
				// the SelectAll getter reads Columns.Count.
				if(value == null)
				{
					SelectAll = true;
					value = new ElementCollection();
				}
				columns = value;
			}
		}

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

        public ElementCollection GroupBy
		{
			get
			{
				return groupBy;
			}
			set
			{
				this.groupBy = value;
			}
		}

        public long Top
        {
            set
            {
                this.top = value;
            }
            get
            {
                return top;
            }
        }

		public override ElementValidation Validation
		{
			get 
			{
				// The select is invalid when it has nothing to select or lacks a required table.
				// For example, SelectAll false with zero columns is invalid, and so is a
				// table-less select unless NoFromClause is true. The result is written into the
				// inherited validation object on every read.
				if((!SelectAll && Columns.Count == 0) || (!noFromClause && structedTableName == null) )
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
				base.Validation = value;
			}
		}

		/// <summary>
		/// Builds the statement in this clause order: DISTINCT, TOP, PERCENT, column list, INTO,
		/// FROM, WHERE, GROUP BY, WITH CUBE, HAVING, ORDER BY. Optional element clauses are written
		/// only when present and valid. If there is neither * nor any column, the marker NO_COLUMNS
		/// is written, so the text always has something after SELECT.
		/// </summary>
		public override string StringValue()
		{
			int refCount = References.Count;
			
			StringBuilder sb = new StringBuilder();
			sb.Append("SELECT ");
			if(Distinct)
			{
				sb.Append("DISTINCT ");
			}
			if(UseTop)
			{
				// For example, Top 10 gives "TOP 10 ". With UsePercentInTop set, the next step
				// appends PERCENT after it.
				sb.Append("TOP " + this.Top + " ");
			}
			if(UseTop && usePercentInTop)
			{
				sb.Append(" PERCENT ");
			}
			if(SelectAll)
			{
				sb.Append("* ");
			}
			else if(Columns.Count != 0)
			{
				ColumnBuilder(sb, Columns, "", 0);
            }
            else
            {
                sb.Append("NO_COLUMNS");
            }
			// INTO needs both the UseInTo flag and a non-null InToClause. Unlike FROM and WHERE,
			// its Validation is not checked.
			if(useInto && this.InToClause != null)
			{
				sb.Append(" INTO " + InToClause.StringValue());
			}
			if(structedTableName !=  null &&  structedTableName.Validation.Valid)
			{
				sb.Append(" FROM ");
				sb.Append(structedTableName.StringValue());
			}
			if(whereClause != null && whereClause.Validation.Valid)
			{
				sb.Append(" WHERE ");
				sb.Append(whereClause.StringValue());
			}
			if(GroupBy.Count > 0)
			{
				sb.Append(" GROUP BY ");
                ColumnBuilder(sb, GroupBy, "", 0);
			}
			if(this.useWithCube)
			{
				sb.Append(" WITH CUBE "); 
			}
			if(this.Having != null && this.Having.Validation.Valid)
			{
				sb.Append(" HAVING ");
				sb.Append(Having.StringValue());
			}
			// One direction from AscendingOrder applies to every ORDER BY item. For example,
			// OrderBy [A, B] with AscendingOrder false renders " ORDER BY A DESC, B DESC" when
			// both items are valid and the helper allows the separator.
			if(OrderBy.Count > 0)
			{
				sb.Append(" ORDER BY ");
				StringBuilder orderValue = new StringBuilder();
				if(AscendingOrder)
				{
                    ColumnBuilder(orderValue, OrderBy, "ASC", 0);                    
				}
				else
				{
                    ColumnBuilder(orderValue, OrderBy, "DESC", 0);
				}
				sb.Append(orderValue.ToString());
			}
			return sb.ToString();
		}

		/// <summary>
		/// Copies each column through ICloneable, then carries over Type and UniqueName. Name is
		/// copied only when the source name is non-null, so a null name leaves whatever Clone
		/// produced.
		/// </summary>
		public ElementCollection ColumnsClone()
		{
            SqlServerElementFactory fac = SqlServerElementFactory.getSqlServerElementFactory();
			ElementCollection newColumns = new ElementCollection();
			for(int i = 0 ; i < Columns.Count ; i++)
			{
				IElement newElement = null;
				if(Columns[i] is CalculatedColumn)
				{
					// Both branches call the element's own Clone. The ICalculatedColumn cast only
					// checks and narrows the type of a calculated column's copy.
					newElement = (ICalculatedColumn) ((ICloneable) Columns[i]).Clone();
				}
				else
				{
					newElement = (IElement) ((ICloneable) Columns[i]).Clone();
				}
				if(Columns[i].Name != null)
				{
					newElement.Name = Columns[i].Name;
				}
				newElement.Type = Columns[i].Type;
				newElement.UniqueName = Columns[i].UniqueName;
				newColumns.Add(newElement);
			}
			return newColumns;
		}

        public ElementCollection GroupByClone()
        {
            ElementCollection newGroupBy = new ElementCollection();
            for (int i = 0; i < GroupBy.Count; i++)
            {                
                IElement newElement = null;
                // Calculated columns are rebuilt from their Value and Name instead of being
                // cloned, and TypesExplorer and UseDeclaration are copied by hand. All other items
                // go through ICloneable.
                if (GroupBy[i] is CalculatedColumn)
                {
                    newElement = new CalculatedColumn(((CalculatedColumn)GroupBy[i]).Value, ((CalculatedColumn)GroupBy[i]).Name);
                    newElement.TypesExplorer = GroupBy[i].TypesExplorer;
                    newElement.UniqueName = ((CalculatedColumn)GroupBy[i]).UniqueName;
                    newElement.Type = ((CalculatedColumn)GroupBy[i]).Type;
                    ((CalculatedColumn)newElement).UseDeclaration = ((CalculatedColumn)GroupBy[i]).UseDeclaration;                    
                }
                else
                {
                    newElement = (IElement) ((ICloneable) GroupBy[i]).Clone();
                }
                // Name, Type and UniqueName are reassigned for every item, including a null Name,
                // so the copy matches the source whichever branch built it.
                newElement.Name = GroupBy[i].Name;
                newElement.Type = GroupBy[i].Type;
                newElement.UniqueName = GroupBy[i].UniqueName;
                newGroupBy.Add(newElement);
            }
            return newGroupBy;
        }

        public ElementCollection OrderByClone()
        {
            ElementCollection newOrderBy = new ElementCollection();
            for (int i = 0; i < OrderBy.Count; i++)
            {
                IElement newElement = null;
                // Same rebuild rule as GroupByClone: calculated columns are constructed from Value
                // and Name, and everything else is cloned.
                if (OrderBy[i] is CalculatedColumn)
                {
                    newElement = new CalculatedColumn(((CalculatedColumn)OrderBy[i]).Value, ((CalculatedColumn)OrderBy[i]).Name);
                    newElement.TypesExplorer = OrderBy[i].TypesExplorer;
                    newElement.UniqueName = ((CalculatedColumn)OrderBy[i]).UniqueName;
                    newElement.Type = ((CalculatedColumn)OrderBy[i]).Type;
                    ((CalculatedColumn)newElement).UseDeclaration = ((CalculatedColumn)OrderBy[i]).UseDeclaration;
                }
                else
                {
                    newElement = (IElement)((ICloneable)OrderBy[i]).Clone();
                }
                newElement.Name = OrderBy[i].Name;
                newElement.Type = OrderBy[i].Type;
                newElement.UniqueName = OrderBy[i].UniqueName;
                newOrderBy.Add(newElement);
            }
            return newOrderBy;
        }

		/// <summary>
		/// Writes the items from index to the end by recursing one item per call. Invalid items are
		/// skipped. The last item always gets " " plus the suffix. Earlier items get the suffix
		/// only when it is non-empty. For example, [A, B] with suffix "" gives "A, B " (trailing
		/// space), and with "ASC" gives "A ASC, B ASC". Callers here pass only non-empty
		/// collections starting at index 0.
		/// </summary>
		private StringBuilder ColumnBuilder(StringBuilder sb, Prism.Runtime.UAS.AbstractLanguage.ElementCollection columns, string columnSuffix, int index)
		{
			if(columns.Count - index == 1)
			{
				if(columns[index].Validation.Valid)
				{
					sb.Append(columns[index].StringValue() + " " + columnSuffix);
				}
				return sb;
			}
			else
			{
				if(columns[index].Validation.Valid)
				{
					sb.Append(columns[index].StringValue() + (columnSuffix.Length > 0 ? " " + columnSuffix : ""));
				}
				// The comma is written only when the helper accepts the items up to this index and
				// the next item is valid, so a skipped item does not leave a dangling separator
				// after it.
				if(Databases.Translation.Helpers.HasValidColumn(columns, index)  &&  columns[index + 1].Validation.Valid)
				{
					sb.Append(", ");
				}
				ColumnBuilder(sb, columns, columnSuffix, index + 1);
				return sb;
			}
		}

        public override object Clone()
        {
            // Builds a deep copy through the new select's public setters, so those setters' rules
            // apply to the copy.
            Select newSelect = new Select(this.Name);
            newSelect.TypesExplorer = this.TypesExplorer;
            
            newSelect.Distinct = this.Distinct;
            newSelect.SelectAll = this.SelectAll;
            newSelect.AscendingOrder = this.AscendingOrder;

            newSelect.Top = this.Top;
            newSelect.UseTop = this.UseTop;
            newSelect.Tag = this.Tag;
            // Runs after UseTop has been copied, because the UsePercentInTop setter would throw on
            // a copy whose UseTop is still false.
            newSelect.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) newSelect.InToClause = (IElement)this.InToClause.Clone();
            Databases.Translation.Helpers.CopySelectOptions(this, newSelect);

            if (this.SructedTableName != null)
            {
                newSelect.SructedTableName = (IElement)((ICloneable)this.SructedTableName).Clone();
            }
            if (this.Type != null && this.Type != "")
            {
                newSelect.Type = this.Type;
            }
            // A WHERE clause that currently fails validation is not copied, so the clone has no
            // filter at all. ReferencesClone copies it regardless of validity.
            if (this.WhereClause != null && this.WhereClause.Validation.Valid)
            {
                newSelect.WhereClause = (IElement)((ICloneable)this.WhereClause).Clone();
            }

            // Each clone helper returns a non-null collection, so the Columns setter keeps the
            // copied list and does not switch on SelectAll.
            newSelect.Columns = this.ColumnsClone();
            newSelect.GroupBy = this.GroupByClone();
            newSelect.OrderBy = this.OrderByClone();
            if (this.Having != null)
            {
                newSelect.Having = (IElement)((ICloneable)this.Having).Clone();
            }

            return newSelect;
        }

		/// <summary>
		/// Mirrors Clone but copies every child through its ReferencesClone with the same list and
		/// index, and also copies the References entries, which Clone leaves out.
		/// </summary>
		public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
		{
            Select newSelect = new Select(this.Name);
            newSelect.TypesExplorer = this.TypesExplorer;
            newSelect.Distinct = this.Distinct;
            newSelect.SelectAll = this.SelectAll;
            newSelect.AscendingOrder = this.AscendingOrder;

            newSelect.Top = this.Top;
            newSelect.UseTop = this.UseTop;
            newSelect.Tag = this.Tag;
            newSelect.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) newSelect.InToClause = this.InToClause.ReferencesClone(referencesList, index);
            Databases.Translation.Helpers.CopySelectOptions(this, newSelect);

            for (int i = 0; i < this.References.Count; i++)
            {
                newSelect.References.Add(((IElement)this.References[i]).ReferencesClone(referencesList, index));
            }

            if (this.SructedTableName != null)
            {
                newSelect.SructedTableName = this.SructedTableName.ReferencesClone(referencesList, index);
            }
            if (this.Type != null && this.Type != "")
            {
                newSelect.Type = this.Type;
            }
            if (this.WhereClause != null)
            {
                newSelect.WhereClause = this.WhereClause.ReferencesClone(referencesList,index);
            }
            

            for (int i = 0; i < this.Columns.Count; i++)
            {
                IElement newElement = null;
                if (this.Columns[i] is CalculatedColumn)
                {
                    newElement = (ICalculatedColumn)this.Columns[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    newElement = this.Columns[i].ReferencesClone(referencesList, index);
                }
                if (this.Columns[i].Name != null)
                {
                    newElement.Name = this.Columns[i].Name;
                }
                newElement.Type = this.Columns[i].Type;
                newElement.UniqueName = this.Columns[i].UniqueName;
                // Items are appended to the empty collections the constructor created, rather than
                // assigned through the setters as Clone does.
                newSelect.Columns.Add(newElement);
            }

            
            for (int i = 0; i < this.GroupBy.Count; i++)
            {
                IElement newElement = null;
                if (this.GroupBy[i] is CalculatedColumn)
                {
                    newElement = (ICalculatedColumn) this.GroupBy[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    newElement = this.GroupBy[i].ReferencesClone(referencesList, index);
                }
                newElement.Name = this.GroupBy[i].Name;
                newElement.Type = this.GroupBy[i].Type;
                newElement.UniqueName = this.GroupBy[i].UniqueName;
                newSelect.GroupBy.Add(newElement);
            }

            
            for (int i = 0; i < this.OrderBy.Count; i++)
            {
                IElement newElement = null;
                if (this.OrderBy[i] is CalculatedColumn)
                {
                    newElement = ((CalculatedColumn)this.OrderBy[i]).ReferencesClone(referencesList, index);
                }
                else
                {
                    newElement = this.OrderBy[i].ReferencesClone(referencesList, index);
                }
                newElement.Name = this.OrderBy[i].Name;
                newElement.Type = this.OrderBy[i].Type;
                newElement.UniqueName = this.OrderBy[i].UniqueName;
                newSelect.OrderBy.Add(newElement);
            }
            
            if (this.Having != null)
            {
                newSelect.Having = this.Having.ReferencesClone(referencesList, index);
            }
            // The copy is added to referencesList only when this select is a key in index. This
            // happens after all its children have been copied.
            if (index.Contains(this))
            {
                referencesList.Add(newSelect);
            }
            return (IElement)newSelect;
        
        }

        #region ISerialize Members

        /// <summary>
        /// Serialization is a no-op for this element: this overload returns null, and the stream
        /// overload below writes nothing.
        /// </summary>
        public string Serialize()
        {
            return null;
        }

        #endregion

        #region ISerialize Members


        void ISerialize.Serialize(System.IO.StreamWriter writer)
        {
        }

        #endregion
    }
}
