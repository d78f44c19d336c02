using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases.Oracle.Translation
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Text;
    using Prism.Runtime.UAS.AbstractLanguage;
    using Prism.Libraries.QuestionComposition.Databases.Translation;

    /// <summary>
    /// Builds an Oracle SELECT string from the abstract query model; Top is emitted as a ROWNUM
    /// condition in the WHERE clause.
    /// </summary>
    public class Select : Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.ISelect
    {
        #region Members

        private bool distinct;
        private bool selectAll;
        private bool useTop;
        private bool usePercentInTop;
        private bool ascending;

        private bool useInto;

        private long top;

        private long offset;

        private bool useOffset;

        private IElement whereClause;
        private Prism.Runtime.UAS.AbstractLanguage.ElementCollection columns;
        private Prism.Runtime.UAS.AbstractLanguage.ElementCollection orderBy;
        private Prism.Runtime.UAS.AbstractLanguage.ElementCollection groupBy;

        private IElement structedTableName;
        private IElement inToClause;
        private IElement having;
        private bool useWithCube;
        private bool noFromClause;
        #endregion

        #region Public Properties

        public List<OrderByDirection> OrderByDirections { get; set; }
        /// <summary>
        /// Sets or gets the offset of a SELECT clause
        /// </summary>
        public long Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        /// <summary>
        /// Sets or gets the flag which indicates whether to use the offset option of the SELECT clause
        /// </summary>
        public bool UseOffset
        {
            get { return useOffset; }
            set { useOffset = value; }
        }

        /// <summary>
        /// Sets or gets flag which indicates weather to use ascending ordering in all order parts of SELECT clause
        /// </summary>
        public bool AscendingOrder
        {
            get { return ascending; }
            set { ascending = value; }
        }

        /// <summary>
        /// Sets or gets flag which indicates whether to use distinct in SELECT clause
        /// </summary>
        public bool Distinct
        {
            get { return distinct; }
            set { distinct = value; }
        }

        /// <summary>
        /// Sets or gets flag which indicates whether to use top in SELECT clause
        /// </summary>
        public bool UseTop
        {
            get { return useTop; }
            set { useTop = value; }
        }

        /// <summary>
        /// Sets or gets flag which indicates whether to use into statement in SELECT clause
        /// </summary>
        public bool UseInTo
        {
            get { return useInto; }
            set { useInto = value; }
        }

        public bool NoFromClause
        {
            get { return noFromClause; }
            set { noFromClause = value; }
        }

        /// <summary>
        /// Sets or gets flag which indicates whether to use the with cupe statment in SELECT clause
        /// </summary>
        public bool UseWithCube
        {
            get { return useWithCube; }
            set { useWithCube = value; }
        }

        /// <summary>
        /// Sets or gets flag which indicates whether to use percentage definition of the top statment in SELECT clause
        /// </summary>
        public bool UsePercentInTop
        {
            get { return usePercentInTop; }
            set
            {
                // Percent may only be turned on while UseTop is true, so set UseTop first.
                if (UseTop == false)
                {
                    if (value == true)
                    {
                        throw new ArgumentException("Cant use Percent if not using Top");
                    }
                }
                usePercentInTop = value;
            }
        }

        /// <summary>
        /// Sets or gets flag which indicates whether to select all fields
        /// </summary>
        public bool SelectAll
        {
            // A non-empty column list overrides the flag: reading it clears selectAll whenever
            // Columns has entries.
            get
            {
                if (Columns.Count > 0)
                    selectAll = false;
                return selectAll;
            }
            set { selectAll = value; }
        }

        /// <summary>
        /// Sets or gets the where part of SELECT clause
        /// </summary>
        public IElement WhereClause
        {
            get { return whereClause; }
            set
            {
                whereClause = value;
            }
        }

        /// <summary>
        /// Sets or gets the table name to select from in a structed manner, 
        /// the table name is contains more than one string element, 
        /// for example 'MySales' element to be first and the 'Geomtery' seconed and concated togther will create the string 'MySales.Geometry'
        /// </summary>
        public IElement SructedTableName
        {
            get { return structedTableName; }
            set
            {
                structedTableName = value;
            }
        }

        /// <summary>
        /// Gets or sets the InTo table clause
        /// </summary>
        public IElement InToClause
        {
            get { return inToClause; }
            set { inToClause = value; }
        }

        /// <summary>
        /// sets or gets the having part of a SELECT statment
        /// </summary>
        public IElement Having
        {
            get { return having; }
            set { having = value; }
        }

        /// <summary>
        /// sets or gets the collection of columns for the SELECT statment
        /// </summary>
        public ElementCollection Columns
        {
            get { return columns; }
            set
            {
                // Assigning null sets SelectAll and stores an empty collection, so members that
                // read Columns.Count still work.
                if (value == null)
                    SelectAll = true;
                columns = value ?? new ElementCollection();
            }
        }

        /// <summary>
        /// sets or gets the collection of elements to order by
        /// </summary>
        public ElementCollection OrderBy
        {
            get { return orderBy; }
            set { orderBy = value; }
        }

        /// <summary>
        /// sets or gets the collection of elements to group by
        /// </summary>
        public ElementCollection GroupBy
        {
            get { return groupBy; }
            set { groupBy = value; }
        }

        /// <summary>
        /// sets or gets the count for the top annotation for the SELECT clause
        /// </summary>
        public long Top
        {
            get { return top; }
            set { top = value; }
        }

        #endregion

        #region Override Properties

        /// <summary>
        /// Gets the validation of the SQL Select clause
        /// </summary>
        public override ElementValidation Validation
        {
            get
            {
                // Valid only when there are columns or a select-all, and a table unless
                // NoFromClause is set.
                if ((SelectAll == false && Columns.Count == 0) || (NoFromClause == false && SructedTableName == null))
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

        #endregion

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

        /// <summary>
        /// Gets the SQL string of the select class
        /// </summary>
        /// <returns></returns>
        public override string StringValue()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("SELECT ");

            if (Distinct)
                sb.Append("DISTINCT ");

            if (SelectAll)
            {
                sb.Append("* ");
            }
            else if (Columns.Count != 0)
            {
                ColumnBuilder(sb, Columns, "", 0);
            }
            else
            {
                sb.Append("NO_COLUMNS");
            }

            if (useInto && InToClause != null)
            {
                sb.Append(" INTO " + InToClause.StringValue());
            }
         
            // FROM is written only when the table element validates; an invalid table name leaves
            // the FROM clause out.
            if (structedTableName != null && structedTableName.Validation.Valid)
            {
                sb.Append(" FROM ");
                sb.Append(structedTableName.StringValue());
            }

            if (WhereClause != null && WhereClause.Validation.Valid)
            {
                sb.Append(" WHERE ");
                // The WHERE condition is wrapped in parentheses so that the AND ROWNUM limit
                // applies to all of it; with Top 10 and "a=1 OR b=2" this gives "(a=1 OR b=2) AND
                // ROWNUM <= 10".
                if (UseTop)
                {
                    // Convert.ToInt32 throws OverflowException when Top exceeds Int32.MaxValue.
                    sb.Append("(" + WhereClause.StringValue() + ") AND ROWNUM <= " + RowLimit());
                }
                else
                {
                    sb.Append(WhereClause.StringValue());
                }

            }
            else if (UseTop)
            {
                sb.Append(" WHERE ");
                sb.Append(" ROWNUM <= " + RowLimit());
            }

            if (GroupBy.Count > 0)
            {
                sb.Append(" GROUP BY ");
                ColumnBuilder(sb, GroupBy, "", 0);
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

            // One direction applies to every ORDER BY item; OrderByDirections is not read here.
            if (OrderBy.Count > 0)
            {
                sb.Append(" ORDER BY ");

                StringBuilder orderByClause = new StringBuilder();
                {
                    // The suffix follows each valid item, so "a, b" descending gives "a DESC, b
                    // DESC".
                    if (AscendingOrder)
                    {
                        ColumnBuilder(orderByClause, OrderBy, " ASC", 0);
                    }
                    else
                    {
                        ColumnBuilder(orderByClause, OrderBy, " DESC" , 0);
                    }

                }
                sb.Append(orderByClause.ToString());
          }

            return sb.ToString();
        }

        public ElementCollection ColumnsClone()
        {
            OracleElementFactory eFactory = OracleElementFactory.getSqlServerElementFactory();
            ElementCollection columnes = new ElementCollection();
            for (int i = 0; i < Columns.Count; i++)
            {
                IElement sc = null;
                // The same Clone call runs on both branches; Name is copied back only when the
                // source has one, while Type and UniqueName are always copied.
                if (Columns[i] is CalculatedColumn)
                {
					sc = (Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn)Columns[i].Clone();
                }
                else
                {
                    sc = (IElement)Columns[i].Clone();
                }
                if (Columns[i].Name != null)
                    sc.Name = Columns[i].Name;
                sc.Type = Columns[i].Type;
                sc.UniqueName = Columns[i].UniqueName;
                columnes.Add(sc);
            }
            return columnes;
        }

        public ElementCollection GroupByClone()
        {
            ElementCollection groupByValue = new ElementCollection();
            for (int i = 0; i < GroupBy.Count; i++)
            {
                IElement sc = null;
                if (GroupBy[i] is CalculatedColumn)
                {
                    // The rebuilt calculated column shares Value with the source instead of
                    // cloning it.
                    sc = new CalculatedColumn(((CalculatedColumn)GroupBy[i]).Value, ((CalculatedColumn)GroupBy[i]).Name);
                    sc.TypesExplorer = GroupBy[i].TypesExplorer;
                    sc.UniqueName = ((CalculatedColumn)GroupBy[i]).UniqueName;
                    sc.Type = ((CalculatedColumn)GroupBy[i]).Type;
					((CalculatedColumn)sc).UseDeclaration = ((CalculatedColumn)GroupBy[i]).UseDeclaration;
                }
                else
                {
                    sc = (IElement)GroupBy[i].Clone();
                }
                sc.Name = GroupBy[i].Name;
                sc.Type = GroupBy[i].Type;
                sc.UniqueName = GroupBy[i].UniqueName;
                groupByValue.Add(sc);
            }
            return groupByValue;
        }

        public ElementCollection OrderByClone()
        {
            ElementCollection orderByValue = new ElementCollection();
            for (int i = 0; i < OrderBy.Count; i++)
            {
                IElement sc = null;
                if (OrderBy[i] is CalculatedColumn)
                {
                    sc = new CalculatedColumn(((CalculatedColumn)OrderBy[i]).Value, ((CalculatedColumn)OrderBy[i]).Name);
                    sc.TypesExplorer = OrderBy[i].TypesExplorer;
                    sc.UniqueName = ((CalculatedColumn)OrderBy[i]).UniqueName;
                    sc.Type = ((CalculatedColumn)OrderBy[i]).Type;
					((CalculatedColumn)sc).UseDeclaration = ((CalculatedColumn)OrderBy[i]).UseDeclaration;
                }
                else
                {
                    sc = (IElement)OrderBy[i].Clone();
                }
                sc.Name = OrderBy[i].Name;
                sc.Type = OrderBy[i].Type;
                sc.UniqueName = OrderBy[i].UniqueName;
                orderByValue.Add(sc);
            }
            return orderByValue;
        }

        /// <summary>
        /// Gets the ROWNUM limit; with UsePercentInTop it is computed from the row count.
        /// </summary>
        private string RowLimit()
        {
            if (!UsePercentInTop || structedTableName == null)
                return Convert.ToInt32(Top).ToString();
            string where = (WhereClause != null && WhereClause.Validation.Valid) ? " WHERE " + WhereClause.StringValue() : "";
            return "(SELECT CEIL(COUNT(*) * " + Top.ToString() + " / 100) FROM " + structedTableName.StringValue() + where + ")";
        }

        /// <summary>
        /// Recursively appends the items from index onward, joined by a comma and suffix. An
        /// invalid item is skipped, no separator is written before the first valid item, and the
        /// collection must not be empty.
        /// </summary>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix , int index)
        {
           
            if ((columns.Count - index) == 1)
            {
                if (columns[index].Validation.Valid)
                {
                    sb.Append(columns[index].StringValue() + columnSuffix);
                }
     
               return sb;
            }
            else
            {
                if (columns[index].Validation.Valid)
                {
                    sb.Append(columns[index].StringValue() + columnSuffix);
                }

                // A separator is written only when the next item is valid, so that no comma
                // dangles before a skipped item.
                if (Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid)
                {
                    sb.Append(", ");
                }
            }
            ColumnBuilder(sb, columns, columnSuffix , index + 1);
            return sb;
        }


        #region ICloneable Members

        /// <summary>
        /// Deep clone
        /// </summary>
        /// <returns></returns>
        public override object Clone()
        {
            Select sltElement = new Select(base.Name);
            sltElement.TypesExplorer = base.TypesExplorer;
            sltElement.Distinct = Distinct;
            // SelectAll is copied before Columns; assigning the cloned Columns later re-sets the
            // flag when the source columns are null.
            sltElement.SelectAll = SelectAll;
            sltElement.AscendingOrder = AscendingOrder;
            sltElement.Top = Top;
            sltElement.UseTop = UseTop;
            sltElement.Tag = base.Tag;
            // UseTop is assigned earlier because this setter rejects Percent without Top.
            sltElement.UsePercentInTop = UsePercentInTop;
            if (InToClause != null) sltElement.InToClause = (IElement)InToClause.Clone();
            Databases.Translation.Helpers.CopySelectOptions(this, sltElement);
            if (SructedTableName != null)
                sltElement.SructedTableName = (IElement)SructedTableName.Clone();
            if (Type != null && Type != "")
                sltElement.Type = Type;
            // An invalid WHERE clause is dropped from the clone, unlike in ReferencesClone.
            if (this.WhereClause != null && this.WhereClause.Validation.Valid)
            {
                sltElement.WhereClause = (IElement)this.WhereClause.Clone();
            }
            sltElement.Columns = ColumnsClone();
            
            sltElement.GroupBy = GroupByClone();
            sltElement.OrderBy = OrderByClone();
            if (Having != null)
            {
                sltElement.Having = (IElement)Having.Clone();
            }

            return sltElement;
        }

        #endregion

        #region ReferenceClon Members

        /// <summary>
        /// makes a deep copy of that element in flat representatation. (creates flat clone of the element to not dupplicate references due to copying)
        /// </summary>
        /// <param name="refencesList">arraylist of spcecial referencesses </param>
        /// <param name="index">hash table that indecates references addresses</param>
        /// <returns>the cloned element with its references</returns>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            Select sltElement = new Select(base.Name);
            sltElement.TypesExplorer = base.TypesExplorer;
            sltElement.Distinct = Distinct;
            sltElement.SelectAll = SelectAll;
            sltElement.AscendingOrder = AscendingOrder;
            sltElement.Top = Top;
            sltElement.UseTop = UseTop;
            sltElement.Tag = base.Tag;
            sltElement.UsePercentInTop = UsePercentInTop;
            if (InToClause != null) sltElement.InToClause = InToClause.ReferencesClone(referencesList, index);
            Databases.Translation.Helpers.CopySelectOptions(this, sltElement);
            for (int i = 0; i < References.Count; i++)
            {
                sltElement.References.Add(((IElement)References[i]).ReferencesClone(referencesList, index));
            }
            if (SructedTableName != null)
                sltElement.SructedTableName = SructedTableName.ReferencesClone(referencesList, index);
            if (Type != null && Type != "")
                sltElement.Type = Type;
            if (this.WhereClause != null)
            {
                sltElement.WhereClause = this.WhereClause.ReferencesClone(referencesList, index);
            }
            for (int i = 0; i < Columns.Count; i++)
            {
                IElement sc = null;
                if (Columns[i] is CalculatedColumn)
                {
                    sc = (Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn)Columns[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    sc = Columns[i].ReferencesClone(referencesList, index);
                }
                if (Columns[i].Name != null)
                    sc.Name = Columns[i].Name;
                sc.Type = Columns[i].Type;
                sc.UniqueName = Columns[i].UniqueName;
                sltElement.Columns.Add(sc);
            }
            for (int i = 0; i < GroupBy.Count; i++)
            {
                IElement sc = null;
                if (GroupBy[i] is CalculatedColumn)
                {
                    sc = (Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn)GroupBy[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    sc = GroupBy[i].ReferencesClone(referencesList, index);
                }
                sc.Name = GroupBy[i].Name;
                sc.Type = GroupBy[i].Type;
                sc.UniqueName = GroupBy[i].UniqueName;
                sltElement.GroupBy.Add(sc);
            }
            for (int i = 0; i < OrderBy.Count; i++)
            {
                IElement sc = null;
                if (OrderBy[i] is CalculatedColumn)
                {
                    sc = ((Prism.Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn)OrderBy[i]).ReferencesClone(referencesList, index);
                }
                else
                {
                    sc = OrderBy[i].ReferencesClone(referencesList, index);
                }
                sc.Name = OrderBy[i].Name;
                sc.Type = OrderBy[i].Type;
                sc.UniqueName = OrderBy[i].UniqueName;
                sltElement.OrderBy.Add(sc);
            }
            if (Having != null)
                sltElement.Having = Having.ReferencesClone(referencesList, index);

            if (index.Contains(this))
                referencesList.Add(sltElement);
            return sltElement;
        }

        #endregion

        public string Serialize()
        {
            return null;
        }

        void ISerialize.Serialize(StreamWriter writer)
        {
        }  
    }
}
