namespace Prism.Libraries.QuestionComposition.Databases.Oledb.Translation
{
	using System;
	using System.Text;
	using System.Collections;
	using System.Collections.Generic;
	using Prism.Libraries.QuestionComposition.Databases.Translation;
	using Prism.Runtime.Base.Exceptions;
	using Prism.Runtime.UAS.AbstractLanguage;
	using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

	/// <summary>
	/// This element represents a Sql Select statement (for more info read the 
	/// RDBMS database design elements docs)
	/// It is inherited from ISelect and therefor implements its members. 
	/// </summary>
	public class Select : Element,ISelect
	{
		/// <summary>
		/// Private members to store data.
		/// </summary>

		private	bool			distinct;
		/// <summary>
		/// Reads of SelectAll reset this field to false whenever Columns holds any element, so an
		/// explicit column list always wins over the star.
		/// </summary>
		private	bool			selectAll;
		private	bool			useTop;
		private bool			usePercentInTop;
		private	bool			ascending;
		private bool              useInto;
		private long			top;
        private long offset;
        private bool useOffset;

		private IElement		whereClause;
		private ElementCollection		columns;
		private ElementCollection		orderBy;
		private ElementCollection		groupBy;
		private IElement		structedTableName;
		private IElement		inToClause;
		private IElement		having;
        private bool useWithCube;
        private bool noFromClause;
	
		/// <summary>
		/// c'tor.Allocates memory for the members.
		/// </summary>
		/// 
        internal Select(string name)
            : base()
		{
			this.distinct = false;
			this.ascending = false;
			this.usePercentInTop=false;
			this.useWithCube = false;
			whereClause = null;
			columns = new ElementCollection();
			orderBy = new ElementCollection();
			groupBy = new ElementCollection();
            Type = "Select";
            this.Name = name;

            OrderByDirections = new List<OrderByDirection>();
		}
        public List<OrderByDirection> OrderByDirections
        { get; set; }
        public long Offset
        {
            get
            { return offset; }
            set
            { offset = value; }
        }
        public bool UseOffset
        {
            get
            { return useOffset; }
            set
            { useOffset = value; }
        }
        /// <summary>
        /// Property that defines the ascending attribute. 
        /// </summary>
        public bool AscendingOrder
        {
            get
            {
                return this.ascending;
            }
            set
            {
                this.ascending = value;
            }
        }

		/// <summary>
		/// Property that defines if to use the Distinct word. 
		/// </summary>
		/// 
		public bool Distinct
		{
			get
			{
				return this.distinct;
			}
			set
			{
				this.distinct = value;
			}
		}

		/// <summary>
		/// Property that defines if to use the Top word. 
		/// </summary>
		public bool UseTop
		{
			get
			{
				return this.useTop;
			}
			set
			{
				this.useTop = value;
			}
		}

		/// <summary>
		/// Property that defines if to use the INTO word 
		/// </summary>
		public bool UseInTo {
			get {
				return this.useInto;
			}
			set {
				this.useInto = value;
			}
		}
        public bool UseWithCube
        {
            get
            {
                return useWithCube;
            }
            set
            {
                useWithCube = value;
            }
        }
        /// <summary>
        /// remove the from if ou want...
        /// </summary>
        public bool NoFromClause
        {
            get
            {
                return noFromClause;
            }
            set
            {
                noFromClause = value;
            }
        }

        /// <summary>
        /// using top with percent option.
        /// </summary>
        public bool UsePercentInTop
        {
            get
            {
                return this.usePercentInTop;
            }
            set
            {
                // TOP must be switched on before PERCENT; setting UsePercentInTop to true while
                // UseTop is false throws, but clearing it is always allowed.
                if ( ! this.UseTop )
                {
                    if ( value )
                    {
                        throw new ArgumentException("Cant use Percent if not using Top");
                    }
                }
                this.usePercentInTop = value;
            }
        }

		/// <summary>
		/// Property that defines if to use the * in the columns/
		/// </summary>
		public bool SelectAll
		{
			get
			{	
				// This getter writes the field, so once columns are added a later SelectAll = true
				// has no effect until the collection is emptied again.
				if (Columns.Count > 0)
				{
					selectAll = false;
				}
				return this.selectAll;
			}
			set
			{
				this.selectAll = value;
			}
		}

		/// <summary>
		/// Property that defines the query where clause
		/// </summary>
		public IElement WhereClause
		{
			get
			{
				return this.whereClause;				
			}
			set
			{
                this.whereClause = value;
			}
		}

		/// <summary>
		/// Property that defines the table name from where all db information will be
		/// retrieved from/.
		/// </summary>
		public IElement SructedTableName
		{
			get
			{
				return this.structedTableName;
			}
			set
			{
				this.structedTableName = value;
			}
		}

		/// <summary>
		/// Property that defines the table name from where all db information will be
		/// inserted into.
		/// </summary>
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

		/// <summary>
		/// Property that defines the having clause (if any).
		/// </summary>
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

		/// <summary>
		/// Property that defines the columns to use for the query.
		/// </summary>
		public ElementCollection Columns
		{
			get
			{
				return this.columns;
			}
			set
			{
				if ( value == null )
				{
					// Assigning null turns on SelectAll and stores an empty collection, as the
					// SelectAll getter and Validation both read Columns.Count.
					this.SelectAll = true;
					value = new ElementCollection();
				}
				this.columns=value;
			}
		}

		/// <summary>
		/// Property that defines the order by columns to use for the query.
		/// </summary>
		public ElementCollection OrderBy
		{
			get
			{
				return this.orderBy;
			}
			set
			{
				this.orderBy=value;
			}
		}

		/// <summary>
		/// Property that defines the group by columns (if any).
		/// </summary>
		public ElementCollection GroupBy
		{
			get
			{
				return this.groupBy;
			}
			set
			{
				this.groupBy=value;
			}
		}

		/// <summary>
		/// Property that defines the top elements in the table(s) that we wish to return.
		/// </summary>
		public long Top
		{
			get 
			{ 
				return this.top; 
			}
			set 
			{ 
				this.top = value; 
			}
		}


		/// <summary>
		/// This property validates the statement by checking its columns and its table name.
		/// </summary>
		/// <returns>True if valid, false otherwise.</returns>
		public override ElementValidation Validation
		{
			get						
			{
				// Invalid when there is neither a star nor any column, or when a FROM is expected
				// (NoFromClause false) but no table is set.
				if ((SelectAll == false && Columns.Count == 0) ||
                    (NoFromClause == false && SructedTableName == null))
				{
					validation.Valid=false;
				}
				else
				{
					validation.Valid=true;
				}

				return validation;
			}
			set 
			{
				base.Validation = value;
			}
		}
		

		/// <summary>
		/// This object creates and returns a string that represents a Sql Select statement.
		/// </summary>
		/// <returns>A statement as string.</returns>
		public override string StringValue()
		{
			// Clauses are appended in SQL's fixed order: SELECT, DISTINCT, TOP, PERCENT, columns,
			// INTO, FROM, WHERE, GROUP BY, WITH CUBE, HAVING, ORDER BY.
			StringBuilder sb = new StringBuilder();

			sb.Append("SELECT ");
			if (Distinct == true)
			{
				sb.Append("DISTINCT ");
			}
			if (UseTop == true)
			{				
				sb.Append("TOP " + this.Top.ToString() + " ");
			}

			// For example, Top 10 with percent gives "TOP 10  PERCENT "; the doubled space is
			// harmless to the server.
			if (UseTop == true && usePercentInTop==true )
			{
				sb.Append(" PERCENT ");
			}
			if (SelectAll == true)
			{
                sb.Append("* ");
			}
			else
			{                
                if (Columns.Count != 0)
                {
                    ColumnBuilder(sb, Columns, "",0 );
                }
                else
                {
                    // An empty, non-star column list emits the literal NO_COLUMNS, and Validation
                    // reports such a statement as invalid.
                    sb.Append("NO_COLUMNS");
                }
			}
            if (useInto) {
                if (InToClause != null) {
                    sb.Append (" INTO "+InToClause.StringValue());
                }
            }

            // FROM is written only when a table is set and it reports itself valid; NoFromClause
            // is not consulted here.
            if (structedTableName != null && structedTableName.Validation.Valid)
            {
                sb.Append( " FROM " );
                sb.Append( structedTableName.StringValue() );
            }
            if (WhereClause!=null && WhereClause.Validation.Valid )
			{
				sb.Append( " WHERE " );
				sb.Append( WhereClause.StringValue() );
			}
			if (GroupBy.Count > 0)
			{
				sb.Append( " GROUP BY ");
				ColumnBuilder( sb, GroupBy, "", 0 );
			}
			if (UseWithCube)
			{
				sb.Append(" WITH CUBE ");
			}

			if (Having != null && Having.Validation.Valid)
			{
				sb.Append(" HAVING ");
				sb.Append(Having.StringValue());
			}
			
			if (OrderBy.Count > 0)
			{
				sb.Append( " ORDER BY ");				
			
				StringBuilder orderedBySb = new StringBuilder();
	            
				// One direction applies to every ORDER BY column; ColumnBuilder appends ASC or
				// DESC after each valid column.
				if (this.AscendingOrder)
                {		
                    ColumnBuilder(orderedBySb, OrderBy, " ASC",0 );					
                }
				else
				{
                    ColumnBuilder(orderedBySb, OrderBy, " DESC",0 );					
				}
				sb.Append(orderedBySb.ToString());

			}
			
			return sb.ToString();
		}

        public Prism.Runtime.UAS.AbstractLanguage.ElementCollection ColumnsClone()
		{
            OledbElementFactory factory = OledbElementFactory.getSqlServerElementFactory();
            Prism.Runtime.UAS.AbstractLanguage.ElementCollection cols = new Prism.Runtime.UAS.AbstractLanguage.ElementCollection();
			for (int i=0;i<Columns.Count;i++)
			{
				Prism.Runtime.UAS.AbstractLanguage.IElement obj = null;
				// Calculated columns use their own Clone; every other column must implement
				// ICloneable or the cast throws.
				if (Columns[i] is CalculatedColumn)
				{
					obj = (ICalculatedColumn)((CalculatedColumn)Columns[i]).Clone();					
				}
				else
				{
					obj = (IElement)((ICloneable)Columns[i]).Clone();
				}
				// A null Name on the source keeps whatever name the clone produced instead of
				// overwriting it with null.
				if (Columns[i].Name != null)
				{
					obj.Name = Columns[i].Name;
				}
				obj.Type = Columns[i].Type;
				obj.UniqueName = Columns[i].UniqueName;

				cols.Add(obj);
			}

			return cols;
		}

        public Prism.Runtime.UAS.AbstractLanguage.ElementCollection GroupByClone()
		{
            Prism.Runtime.UAS.AbstractLanguage.ElementCollection cols = new Prism.Runtime.UAS.AbstractLanguage.ElementCollection();
			for (int i=0;i<GroupBy.Count;i++)
			{
				Prism.Runtime.UAS.AbstractLanguage.IElement obj = null;
				if (GroupBy[i] is CalculatedColumn)
				{
					// Calculated group-by columns are rebuilt from Value and Name, then their type
					// information and UseDeclaration are copied over by hand.
					obj = new CalculatedColumn(((CalculatedColumn)GroupBy[i]).Value, ((CalculatedColumn)GroupBy[i]).Name);
                    obj.TypesExplorer = GroupBy[i].TypesExplorer;
					obj.UniqueName = ((CalculatedColumn)GroupBy[i]).UniqueName;
					obj.Type = ((CalculatedColumn)GroupBy[i]).Type;
					((CalculatedColumn)obj).UseDeclaration = ((CalculatedColumn)GroupBy[i]).UseDeclaration;
				}
				else
				{
					obj = (IElement)((ICloneable)GroupBy[i]).Clone();					
				}
				obj.Name = GroupBy[i].Name;
				obj.Type = GroupBy[i].Type;
				obj.UniqueName = GroupBy[i].UniqueName;
				cols.Add(obj);
			}

			return cols;
		}
        public Prism.Runtime.UAS.AbstractLanguage.ElementCollection OrderByClone()
		{
            Prism.Runtime.UAS.AbstractLanguage.ElementCollection cols = new Prism.Runtime.UAS.AbstractLanguage.ElementCollection();
			for (int i=0;i<OrderBy.Count;i++)
			{
				Prism.Runtime.UAS.AbstractLanguage.IElement obj = null;
				if (OrderBy[i] is CalculatedColumn)
				{
					obj = new CalculatedColumn(((CalculatedColumn)OrderBy[i]).Value, ((CalculatedColumn)OrderBy[i]).Name);
					obj.TypesExplorer = OrderBy[i].TypesExplorer;
					obj.UniqueName = ((CalculatedColumn)OrderBy[i]).UniqueName;
					obj.Type = ((CalculatedColumn)OrderBy[i]).Type;
					((CalculatedColumn)obj).UseDeclaration = ((CalculatedColumn)OrderBy[i]).UseDeclaration;
				}
				else
				{
					obj = (IElement)((ICloneable)OrderBy[i]).Clone();					
				}
				obj.Name = OrderBy[i].Name;
				obj.Type = OrderBy[i].Type;
				obj.UniqueName = OrderBy[i].UniqueName;
				cols.Add(obj);
			}

			return cols;
		}

        /// <summary>
        /// Recursive: it writes columns[index] with the suffix and, when the next column is valid, a
        /// comma. With columns a, b and suffix " ASC" the result is "a ASC, b ASC". An
        /// invalid column is skipped, and no separator is written before the first valid one. The
        /// caller must pass a non-empty collection.
        /// </summary>
        private StringBuilder ColumnBuilder( StringBuilder sb, Prism.Runtime.UAS.AbstractLanguage.ElementCollection columns, string columnSuffix, int index )
        {
            if ( columns.Count - index == 1 )
            {
                if (columns[index].Validation.Valid == true)
                {
                    sb.Append(columns[index].StringValue() + columnSuffix);
                }
                return sb;
            }
            if (columns[index].Validation.Valid == true)
                {
                    sb.Append(columns[index].StringValue() + columnSuffix);
                }
            if (Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid == true)
                {
                    sb.Append(", ");
                }
            
            return ColumnBuilder(sb, columns, columnSuffix, index + 1 );
        }
		

        /// <summary>
        /// Method that creates a perfro a clone on this SqlSelectStatement. Note that a deep clone
        /// operation is performed !!.
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            Select returnObject = new Select( Name );
			returnObject.TypesExplorer = this.TypesExplorer;
				
            returnObject.Distinct=this.Distinct;
            // SelectAll is copied before the columns, and the Columns setter only raises it for
            // null, so the copied flag survives.
            returnObject.SelectAll = this.SelectAll;
            returnObject.AscendingOrder = this.AscendingOrder;
            returnObject.Top = this.Top;
            returnObject.UseTop = this.UseTop;
			returnObject.Tag = this.Tag;
			// UsePercentInTop is set after UseTop, otherwise the setter throws when percent is on.
			returnObject.UsePercentInTop = this.UsePercentInTop;
			if (this.InToClause != null) returnObject.InToClause = (IElement)this.InToClause.Clone();
			Databases.Translation.Helpers.CopySelectOptions(this, returnObject);

			if (SructedTableName != null)
			{
				returnObject.SructedTableName = (IElement)((ICloneable)this.SructedTableName).Clone();						
			}

			if (Type != null && Type != "")
			{
				returnObject.Type = Type;
			}

			// An invalid WHERE is dropped from the copy; it would not be emitted by StringValue
			// anyway.
			if (WhereClause != null && WhereClause.Validation.Valid == true)
			{
				returnObject.WhereClause = (IElement)((ICloneable)this.WhereClause).Clone();
			}
            returnObject.Columns = ColumnsClone();
            returnObject.GroupBy = GroupByClone();
            returnObject.OrderBy = OrderByClone();
            if (Having != null)
            {
                returnObject.Having = (IElement)((ICloneable)this.Having).Clone();						
            }
			return returnObject;
        }

		public override IElement ReferencesClone( ArrayList referencesList, Hashtable index )
		{			
			Select returnObject = new Select( Name );
			returnObject.TypesExplorer = this.TypesExplorer;

			returnObject.Distinct=this.Distinct;
			returnObject.SelectAll = this.SelectAll;
			returnObject.AscendingOrder = this.AscendingOrder;
			returnObject.Top = this.Top;
			returnObject.UseTop = this.UseTop;
			returnObject.Tag = this.Tag;
			returnObject.UsePercentInTop = this.UsePercentInTop;
			if (this.InToClause != null) returnObject.InToClause = this.InToClause.ReferencesClone(referencesList, index);
			Databases.Translation.Helpers.CopySelectOptions(this, returnObject);
	

			// ReferencesClone passes referencesList and index down to every child, so nested
			// elements get the same treatment as this one.
			for ( int i = 0; i < this.References.Count; i++ )
			{
				returnObject.References.Add( ((IElement)this.References[i]).ReferencesClone( referencesList, index ) );
			}

			
			if (SructedTableName != null)
			{
				returnObject.SructedTableName = this.SructedTableName.ReferencesClone( referencesList, index );						
			}

			if (Type != null && Type != "")
			{
				returnObject.Type = Type;
			}
            

			if (WhereClause != null)
			{
				returnObject.WhereClause = this.WhereClause.ReferencesClone( referencesList, index );
			}

            for (int i = 0; i < Columns.Count; ++i)
			{
                Prism.Runtime.UAS.AbstractLanguage.IElement obj = null;
				if (Columns[i] is CalculatedColumn)
				{
                    obj = (ICalculatedColumn)this.Columns[i].ReferencesClone(referencesList, index);					
				}
				else
				{
                    obj = this.Columns[i].ReferencesClone(referencesList, index);
				}
				if (Columns[i].Name != null)
				{
					obj.Name = Columns[i].Name;
				}
				obj.Type = Columns[i].Type;
				obj.UniqueName = Columns[i].UniqueName;

				returnObject.Columns.Add(obj);
			}

			for (int i=0;i<GroupBy.Count;i++)
			{
				Prism.Runtime.UAS.AbstractLanguage.IElement obj = null;
				if (GroupBy[i] is CalculatedColumn)
				{
					obj = (ICalculatedColumn)this.GroupBy[i].ReferencesClone(referencesList, index);					
				}
				else
				{                    
					obj = this.GroupBy[i].ReferencesClone(referencesList, index);
				}
				obj.Name = GroupBy[i].Name;
				obj.Type = GroupBy[i].Type;
				obj.UniqueName = GroupBy[i].UniqueName;

				returnObject.GroupBy.Add(obj);
			}

			for (int i=0;i<OrderBy.Count;i++)
			{
				Prism.Runtime.UAS.AbstractLanguage.IElement obj = null;
				if (OrderBy[i] is CalculatedColumn)
				{
					obj = ((IElement)(ICalculatedColumn)this.OrderBy[i]).ReferencesClone(referencesList, index);					
				}
				else
				{
					obj = this.OrderBy[i].ReferencesClone(referencesList, index);
				}
				obj.Name = OrderBy[i].Name;
				obj.Type = OrderBy[i].Type;
				obj.UniqueName = OrderBy[i].UniqueName;

				returnObject.OrderBy.Add(obj);
			}

            if (Having != null)
            {
                returnObject.Having = this.Having.ReferencesClone(referencesList, index);
            }
			
			// The copy is recorded in referencesList only when the original is a key in index.
			if ( index.Contains( this ) == true )
			{
				referencesList.Add(returnObject);
			}

			return returnObject;
		}

        public string Serialize()
        {
            return null;
        } 

        void ISerialize.Serialize(System.IO.StreamWriter writer)
        {
            
        }
	}
}
