/*
 * Models a SQL SELECT statement as a tree of elements and renders it as text. Callers set the
 * flags (DISTINCT, TOP, PERCENT, INTO, WITH CUBE), the FROM source in SructedTableName and the
 * WHERE and HAVING elements. They also fill three element collections for the columns, GROUP BY
 * and ORDER BY. StringValue then writes the clauses in SQL order, skipping any element whose
 * Validation is not valid. Clone copies the statement with cloned sub-elements, and
 * ReferencesClone does the same through each element's ReferencesClone so copies of indexed
 * originals are collected.
 */
namespace Prism.Libraries.QuestionComposition.Databases.QuickBase.Translation {

	using System.Collections;

	using System.Text;
	using Prism.Runtime.UAS.AbstractLanguage;
	using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
	using Prism.Libraries.QuestionComposition.Databases.Translation;
	using System.Collections.Generic;

	/// <summary>
	/// This class implements an SQL select statement. This class 
	/// has the default implementation of the ISelect interface.
	/// </summary>
	public class Select : Element, ISelect {
		
		private bool   distinct;
		private bool   selectAll;
		private bool   useTop;
		private bool   usePercentInTop;
		private bool   ascending;
		private bool   useInto;
		private long   top;
		private long   offset;
		private bool   useOffset;
		private IElement   whereClause;
		private ElementCollection  columns;
		private ElementCollection  orderBy;
		private ElementCollection  groupBy;
		/// <summary>
		/// FROM source. It is written only while its own Validation is valid, and Validation
		/// requires it unless NoFromClause is set.
		/// </summary>
		private IElement   structedTableName;
		private IElement   inToClause;
		private IElement   having;
		private bool   useWithCube;
		private bool   noFromClause;
        public List<OrderByDirection> OrderByDirections { get; set; }
		/// <summary>
		/// The three collections start empty rather than null, so StringValue and the clone methods
		/// can read Count without checks; boolean flags and Top start false or zero.
		/// </summary>
		internal Select(string name){
			this.distinct      = false;
			this.ascending     = false;
			this.usePercentInTop = false;
			this.useWithCube   = false;
			this.whereClause    = null;
			this.columns       = new ElementCollection();
			this.orderBy       = new ElementCollection();
			this.groupBy       = new ElementCollection();
			Type               = "Select";
			Name               = name;
            this.OrderByDirections = new List<OrderByDirection>();
		}

		public long Offset{
			get { return this.offset;}
			set { this.offset = value;}
		}

		public bool UseOffset{
			get { return this.useOffset;}
			set	{ this.useOffset = value;}
		}

		public bool AscendingOrder{
			get { return this.ascending;}
			set { this.ascending = value;} 
		}

		public bool Distinct{
			get { return this.distinct; } 
			set { this.distinct = value; } 
		}

		public bool UseTop{
			get { return this.useTop; } 
			set { useTop = value; } 
		}

		public bool UseInTo{
			get { return this.useInto; } 
			set { this.useInto = value; } 
		}

		public bool UseWithCube{
			get { return this.useWithCube; } 
			set { this.useWithCube = value; } 
		}

		/// <summary>
		/// UseTop must be set before this is turned on: setting true while UseTop is false throws,
		/// while false is always accepted. Clone and ReferencesClone assign UseTop first for this
		/// reason.
		/// </summary>
		public bool UsePercentInTop{
			get { return this.usePercentInTop; } 
			set { 
				if ( UseTop == false ){
					if ( true == value)
						throw new System.ArgumentException("Cant use Percent if not using Top");
				} 
			
				usePercentInTop = value;
			} 
		}

		/// <summary>
		/// Any column forces the stored flag to false on read. So after SelectAll = true and adding
		/// one column, this returns false and the statement lists columns instead of "*".
		/// </summary>
		public bool SelectAll{
			get { 
				if(Columns.Count > 0)
					selectAll = false;
				return selectAll; 
			}
			set { selectAll = value; }
		}

		public bool NoFromClause{
			get { return noFromClause; }
			set { noFromClause = value; }
		}

		public IElement WhereClause { 
			get { return whereClause; }
			set { whereClause = value; }
		}

		public IElement SructedTableName { 
			get { return structedTableName;}
			set { structedTableName = value;}
		}
		
		public IElement InToClause { 
			get { return inToClause;}
			set { inToClause = value;}
		}
		
		public IElement Having { 
			get { return having; }
			set { having = value; } 
		}
		
		public ElementCollection Columns {
			get { return columns; } 
			set { 
				// Assigning null switches to "*" and stores an empty collection, so Columns.Count
				// still works.
				if( value == null)	
					SelectAll = true;
				columns = value ?? new ElementCollection(); 
			} 
		}

		public ElementCollection OrderBy {
			get { return orderBy; } 
			set { orderBy = value; } 
		}
		
		public ElementCollection GroupBy {
			get { return groupBy; } 
			set { groupBy = value; } 
		}
		
		public long Top { 
			get { return top; } 
			set { top = value; } 
		}


		/// <summary>
		/// Validates the statement.
		/// </summary>
		/// <returns>True if the statement has everithing it needs in order to convert it self into a string.</returns>
		public override ElementValidation Validation {
			get
			{
				// Invalid when there is nothing to select, or when a FROM source is expected and
				// missing; for example, SelectAll with NoFromClause set and no table is valid.
				if((SelectAll == false && Columns.Count == 0 ) || (NoFromClause == false && SructedTableName == null))
					validation.Valid = false;
				else
					validation.Valid = true;
				return validation;
			}
			set{ base.Validation = value;}
		}	

		/// <summary>
		/// Each clause is appended in fixed SQL order; with Distinct, UseTop, Top 10 and
		/// UsePercentInTop the text starts "SELECT DISTINCT TOP 10  PERCENT ". FROM is written
		/// whenever a valid table is set, regardless of NoFromClause.
		/// </summary>
		public override string StringValue(){
			StringBuilder stb = new StringBuilder();

			stb.Append("SELECT ");
			
			if(Distinct)
				stb.Append("DISTINCT ");

			if(UseTop)
				stb.Append("TOP "+Top+" ");

			if(UseTop && usePercentInTop)
				stb.Append(" PERCENT ");

			// With no columns and SelectAll off, the placeholder NO_COLUMNS is written, which is
			// the case Validation marks invalid.
			if(SelectAll)
				stb.Append("* ");
			else if(Columns.Count != 0)
				ColumnBuilder(stb, Columns, "", 0);
			else
				stb.Append("NO_COLUMNS");

			// INTO is written only when UseInTo is set and a target exists; either one alone is
			// ignored.
			if(useInto && InToClause != null)
				stb.Append(" INTO "+InToClause.StringValue());

			if(structedTableName != null)
				if(structedTableName.Validation.Valid){
					stb.Append(" FROM ");
					stb.Append(structedTableName.StringValue());
				}
			
			if(WhereClause != null)
				if(WhereClause.Validation.Valid){
					stb.Append(" WHERE ");
					stb.Append(WhereClause.StringValue());
				}

			if(GroupBy.Count > 0){
				stb.Append(" GROUP BY ");
				ColumnBuilder(stb, GroupBy, "", 0);
			}

			if(UseWithCube)
				stb.Append(" WITH CUBE ");

			if(Having != null)
				if(Having.Validation.Valid){
					stb.Append(" HAVING ");
					stb.Append(Having.StringValue());
				}

			// One direction applies to every ORDER BY item: items a and b with AscendingOrder
			// false render as "a DESC, b DESC".
			if(this.OrderBy.Count > 0){
				stb.Append(" ORDER BY ");

				StringBuilder orderByStringBuilder = new StringBuilder();
				if(this.AscendingOrder ){
                    ColumnBuilder(orderByStringBuilder, OrderBy, "ASC", 0);
                }
				else{
                    ColumnBuilder(orderByStringBuilder, OrderBy, "DESC", 0);
                }
				stb.Append(orderByStringBuilder.ToString());
			}

			return stb.ToString();
		}

		/// <summary>
		/// Each column is cloned and then its Name (when not null), Type and UniqueName are
		/// reapplied from the original, since CalculatedColumn.Clone does not carry UniqueName.
		/// </summary>
		public ElementCollection ColumnsClone(){
			SqlServerElementFactory factory = SqlServerElementFactory.getSqlServerElementFactory();
			ElementCollection collection = new ElementCollection();
			for(int i = 0 ;i < Columns.Count; i++){
				IElement e = null;
				if(Columns[i] is CalculatedColumn)
					e = (ICalculatedColumn)Columns[i].Clone();
				else
					e = (IElement)Columns[i].Clone();

				if(Columns[i].Name != null)
					e.Name     = Columns[i].Name;
				e.Type     = Columns[i].Type;
				e.UniqueName = Columns[i].UniqueName;
				collection.Add(e);
			} 
			return collection;
		}

		/// <summary>
		/// Calculated columns are rebuilt with their constructor, so the copy shares the original
		/// Value element and gets no Ordinal or Tag, unlike ColumnsClone, which deep-clones the
		/// value; other items are cloned.
		/// </summary>
		public ElementCollection GroupByClone(){
			ElementCollection collection = new ElementCollection();
			for(int i = 0 ;i < GroupBy.Count; i++){
				IElement e = null;
				if(GroupBy[i] is CalculatedColumn){
					e = new CalculatedColumn(((CalculatedColumn)GroupBy[i]).Value, ((CalculatedColumn)GroupBy[i]).Name);
					e.TypesExplorer = GroupBy[i].TypesExplorer;
					e.UniqueName	= ((CalculatedColumn)GroupBy[i]).UniqueName;
					e.Type          = ((CalculatedColumn)GroupBy[i]).Type;
					((CalculatedColumn)e).UseDeclaration      = ((CalculatedColumn)GroupBy[i]).UseDeclaration;
				} else
					e = (IElement)GroupBy[i].Clone();

				e.Name = GroupBy[i].Name;
				e.Type = GroupBy[i].Type;
				e.UniqueName = GroupBy[i].UniqueName;
				collection.Add(e);
			} 
			
			return collection;
		}

		/// <summary>
		/// Same copying rules as GroupByClone, applied to the ORDER BY items.
		/// </summary>
		public ElementCollection OrderByClone(){
			ElementCollection collection = new ElementCollection();
			for(int i = 0 ;i < OrderBy.Count; i++){
				IElement e = null;
				if(OrderBy[i] is CalculatedColumn){
					e = new CalculatedColumn(((CalculatedColumn)OrderBy[i]).Value, ((CalculatedColumn)OrderBy[i]).Name);
					e.TypesExplorer = OrderBy[i].TypesExplorer;
					e.UniqueName	= ((CalculatedColumn)OrderBy[i]).UniqueName;
					e.Type          = ((CalculatedColumn)OrderBy[i]).Type;
					((CalculatedColumn)e).UseDeclaration      = ((CalculatedColumn)OrderBy[i]).UseDeclaration;
				} else
					e = (IElement)OrderBy[i].Clone();

				e.Name = OrderBy[i].Name;
				e.Type = OrderBy[i].Type;
				e.UniqueName = OrderBy[i].UniqueName;
				collection.Add(e);
			} 
			
			return collection;
		}

		/// <summary>
		/// Recursive, with one call per item from index to the end, so it must only be called on a
		/// non-empty collection, as every caller checks. Only the last item gets a space before the
		/// suffix, even when the suffix is empty, so columns x and y render as "x, y " with a
		/// trailing space.
		/// </summary>
		private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix, int index){
			if(columns.Count - index == 1){
				if(columns[index].Validation.Valid)
					sb.Append(columns[index].StringValue() + " " + columnSuffix);
				return sb;
			}
			// An invalid item is skipped, and a separator is written only between valid items.
			if(columns[index].Validation.Valid)
				sb.Append(columns[index].StringValue() + (columnSuffix.Length > 0 ? " " + columnSuffix : ""));

			if(Databases.Translation.Helpers.HasValidColumn(columns, index))
				if(columns[index+1].Validation.Valid)
					sb.Append(", ");
			ColumnBuilder(sb, columns, columnSuffix, index+1);
			return sb;
		}


		/// <summary>
		/// SelectAll is read from the source before Columns are copied, so it is already false if
		/// the source has columns. Only a valid WHERE is copied, so an invalid one is dropped from
		/// the clone.
		/// </summary>
		public override object Clone(){
			Select eres = new Select(Name);
			eres.TypesExplorer = TypesExplorer; 
			eres.Distinct   = Distinct;
			eres.SelectAll  = SelectAll;
			eres.AscendingOrder = AscendingOrder;
			eres.Top        = Top;
			eres.UseTop     = UseTop;
			eres.Tag        = Tag;
			eres.UsePercentInTop = UsePercentInTop;
			if (InToClause != null) eres.InToClause = (IElement)InToClause.Clone();
			Databases.Translation.Helpers.CopySelectOptions(this, eres);

			if(SructedTableName != null)
				eres.SructedTableName = (IElement)SructedTableName.Clone();
			if((Type != null) && (Type != ""))
				eres.Type = Type;
			if((WhereClause != null) && (WhereClause.Validation.Valid))
				eres.WhereClause = (IElement)WhereClause.Clone();

			eres.Columns = ColumnsClone();
			eres.GroupBy = GroupByClone();
			eres.OrderBy = OrderByClone();

			if(Having != null)
				eres.Having = (IElement)Having.Clone();

			return eres;
		}

		/// <summary>
		/// This copies the References list and keeps the WHERE element even when it is invalid;
		/// columns are appended to the new statement's empty collections. The statement's own copy
		/// is recorded after all its parts, so nested copies come first in referencesList.
		/// </summary>
		public override IElement ReferencesClone(ArrayList referencesList, Hashtable index){
			Select eres = new Select(Name);
			eres.TypesExplorer = TypesExplorer; 
			eres.Distinct   = Distinct;
			eres.SelectAll  = SelectAll;
			eres.AscendingOrder = AscendingOrder;
			eres.Top        = Top;
			eres.UseTop     = UseTop;
			eres.Tag        = Tag;
			eres.UsePercentInTop = UsePercentInTop;
			if (InToClause != null) eres.InToClause = InToClause.ReferencesClone(referencesList, index);
			Databases.Translation.Helpers.CopySelectOptions(this, eres);

			for(int i = 0; i < References.Count;i++)
				eres.References.Add(((IElement)References[i]).ReferencesClone(referencesList, index));
			
			if(SructedTableName != null)
				eres.SructedTableName = SructedTableName.ReferencesClone(referencesList, index);
			if((Type != null) && (Type != ""))
				eres.Type = Type;

			if(WhereClause != null)
				eres.WhereClause = WhereClause.ReferencesClone(referencesList, index);

			for(int i = 0 ;i < Columns.Count; i++){
				IElement e = null;
				if(Columns[i] is CalculatedColumn)
					e = (ICalculatedColumn)Columns[i].ReferencesClone(referencesList, index);
				else
					e = Columns[i].ReferencesClone(referencesList, index);

				if(Columns[i].Name != null)
					e.Name     = Columns[i].Name;
				e.Type     = Columns[i].Type;
				e.UniqueName = Columns[i].UniqueName;
				eres.Columns.Add(e);
			} 

			for(int i = 0 ;i < GroupBy.Count; i++){
				IElement e = null;
				if(GroupBy[i] is CalculatedColumn)
					e = (ICalculatedColumn)GroupBy[i].ReferencesClone(referencesList, index);
				else
					e = GroupBy[i].ReferencesClone(referencesList, index);

				
				e.Name = GroupBy[i].Name;
				e.Type = GroupBy[i].Type;
				e.UniqueName = GroupBy[i].UniqueName;
				eres.GroupBy.Add(e);
			} 

			for(int i = 0 ;i < OrderBy.Count; i++){
				IElement e = null;
				if(OrderBy[i] is CalculatedColumn)
					e = ((ICalculatedColumn)OrderBy[i]).ReferencesClone(referencesList, index);
				else
					e = OrderBy[i].ReferencesClone(referencesList, index);

				
				e.Name = OrderBy[i].Name;
				e.Type = OrderBy[i].Type;
				e.UniqueName = OrderBy[i].UniqueName;
				eres.OrderBy.Add(e);
			} 

			if(Having != null)
				eres.Having = Having.ReferencesClone(referencesList, index);

			if(index.Contains(this))
				referencesList.Add(eres);

			return eres;
		}

		public string Serialize(){
			return null;
		}

		/// <summary>
		/// Saves the object in a StreamWriter, this method can be used to store 
		/// the object to a file or instantiate it in a socket.
		/// </summary>
		/// <param name="writer">The writer to wich we save the Element.</param> 
		void ISerialize.Serialize(System.IO.StreamWriter writer){
		}
	}
}
