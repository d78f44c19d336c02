/*
 * Models a SQL Server SELECT statement as an element tree and renders it to T-SQL text. Callers
 * fill the clause properties: columns, table source, WHERE, GROUP BY, HAVING, ORDER BY, TOP and
 * INTO. StringValue then walks them in fixed clause order, skipping any child whose Validation is
 * not valid, and ColumnBuilder joins column lists recursively. Validation checks only that there
 * is something to select and a table source, unless NoFromClause is set. Clone and ReferencesClone
 * copy the whole tree, and ReferencesClone also passes a reference list and index down through
 * every child.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Resources;

using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer.Translation
{
    public class Select : Prism.Runtime.UAS.AbstractLanguage.Element, Prism.Libraries.QuestionComposition.Databases.Translation.Common.ISelect
    {
        bool distinct;
        bool selectAll;
        bool useTop;
        bool usePercentInTop;
        bool ascending;
        bool useInto;

        /// <summary>
        /// Row count for TOP, or a percentage when UsePercentInTop is set; StringValue writes it as
        /// given, with no range check.
        /// </summary>
        long top;
        long offset;
        bool useOffset;

        /// <summary>
        /// Optional filter; when it is null or its Validation is not valid, no WHERE clause is
        /// written.
        /// </summary>
        IElement whereClause;

        ElementCollection columns;
        ElementCollection orderBy;
        ElementCollection groupBy;

        /// <summary>
        /// Table source rendered after FROM; Validation requires it unless NoFromClause is set.
        /// </summary>
        IElement structedTableName;
        IElement inToClause;

        IElement having;
        bool useWithCube;

        bool noFromClause;

        /// <summary>
        /// Starts with empty column, GROUP BY and ORDER BY lists and every flag false. A fresh
        /// instance is therefore neither SELECT * nor valid until it gets columns or SelectAll,
        /// plus a table source.
        /// </summary>
        internal Select( string name )
        {
            distinct = false;
            ascending = false;
            usePercentInTop = false;
            useWithCube = false;
            whereClause = null;

            columns = new ElementCollection();
            orderBy = new ElementCollection();
            groupBy = new ElementCollection();

            this.Type = "Select";
            this.Name = name;

            this.OrderByDirections = new List<OrderByDirection>();
        }

        public List<OrderByDirection> OrderByDirections { get; set; }
		public long Offset
		{
			get { return offset; }
			set { offset = value; }
		}

        public bool UseOffset
        {
            get { return useOffset; }
            set { useOffset = value; }
        }

		public bool AscendingOrder
		{
			get { return ascending; }
			set { ascending = value; }
		}

        public bool Distinct
        {
            get { return distinct; }
            set { distinct = value; }
        }

        public bool UseTop
        {
            get { return useTop; }
            set { useTop = value; }
        }

        public bool UseInTo
        {
            get { return useInto; }
            set { useInto = value; }
        }

        public bool UseWithCube
        {
            get { return useWithCube; }
            set { useWithCube = value; }
        }

        public bool UsePercentInTop
        {
            get { return usePercentInTop; }
            // Setting true while UseTop is false throws ArgumentException, so UseTop must be set
            // first. Setting false is always allowed, and Clone and ReferencesClone keep this
            // order.
            set 
            {
                if (!this.UseTop)
                {
                    if (value)
                    {
                        throw new ArgumentException("Cant use Percent if not using Top");
                    }
                }

                usePercentInTop = value;
            }
        }

        public bool SelectAll
        {
            // Any column present makes the getter return false and also clears the stored flag, so
            // SelectAll stays off even if the columns are later removed. Example: SelectAll =
            // true, then one column is added; reading gives false, and after that column is
            // removed it still gives false.
            get 
            {
                if (this.Columns.Count > 0)
                {
                    selectAll = false;
                }

                return selectAll; 
            }            
            set { selectAll = value; }
        }

        public bool NoFromClause
        {
            get { return noFromClause; }
            set { noFromClause = value; }
        }

        public IElement WhereClause
        {
            get { return whereClause; }
            set { whereClause = value; }
        }

        public IElement SructedTableName
        {
            get { return structedTableName; }
            set { structedTableName = value; }
        }

        public IElement InToClause
        {
            get { return inToClause; }
            set { inToClause = value; }
        }

        public IElement Having
        {
            get { return having; }
            set { having = value; }
        }

        /// <summary>
        /// A null collection marks the select as "*" and is stored as an empty collection, so
        /// Columns.Count in SelectAll and StringValue still works.
        /// </summary>
        public ElementCollection Columns
        {
            get { return columns; }
            set 
            {
                if (value == null)
                {
                    this.SelectAll = true;
                    value = new ElementCollection();
                }
                columns = value; 
            }
        }

        public ElementCollection OrderBy
        {
            get { return orderBy; }
            set { orderBy = value; }
        }

        public ElementCollection GroupBy
        {
            get { return groupBy; }
            set { groupBy = value; }
        }

        public long Top
        {
            get { return top; }
            set { top = value; }
        }

        public override ElementValidation Validation
        {
            get
            {
                // && binds tighter than ||. The select is invalid when it has neither SelectAll
                // nor any column, or when a FROM is expected (NoFromClause false) but no table
                // source is set. The result is written into the inherited validation object, which
                // is itself returned.
                if(!this.SelectAll && this.Columns.Count == 0 || (!this.NoFromClause && this.SructedTableName == null))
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
        /// Appends clauses in T-SQL order: SELECT [DISTINCT] [TOP n [PERCENT]] columns [INTO]
        /// [FROM] [WHERE] [GROUP BY] [WITH CUBE] [HAVING] [ORDER BY]. A child clause whose
        /// Validation is not valid is left out silently rather than reported.
        /// </summary>
        public override string StringValue()
        {
            StringBuilder result = new StringBuilder();
            result.Append("SELECT ");

            if (this.Distinct)
            {
                result.Append("DISTINCT ");
            }

            if (this.UseTop)
            {
                result.Append("TOP " + this.Top + " ");
            }

            // PERCENT also needs UseTop here; the UsePercentInTop setter refuses percent without
            // TOP, but UseTop can still be turned off afterwards. Example: Top 10 with percent
            // gives "TOP 10 " followed by " PERCENT ".
            if (this.UseTop && this.usePercentInTop)
            {
                result.Append("" + " PERCENT ");
            }

            if (this.SelectAll)
            {
                result.Append("* ");
            }
            else
            {
                // Neither * nor any column: a NO_COLUMNS marker is written in place of a column
                // list, which is the case Validation reports as invalid.
                if (this.Columns.Count == 0)
                {
                    result.Append("NO_COLUMNS");
                }
                else
                {
                    ColumnBuilder(result, this.Columns, "", 0);
                }
            }

            // INTO needs both the flag and a clause; either one alone writes nothing.
            if (this.useInto && this.InToClause != null)
            {
                result.Append(" INTO " + this.InToClause.StringValue());
            }

            // FROM depends only on the table source being present and valid. NoFromClause is not
            // read here, so a missing or invalid source just leaves the text without FROM.
            if (this.structedTableName != null && structedTableName.Validation.Valid)
            {
                result.Append(" FROM ");
                result.Append(this.structedTableName.StringValue());
            }

            if (this.WhereClause != null)
            {
                if (this.WhereClause.Validation.Valid)
                {
                    result.Append(" WHERE ");
                    result.Append(this.WhereClause.StringValue());
                }
            }

            if (this.GroupBy.Count > 0)
            {
                result.Append(" GROUP BY ");
                ColumnBuilder(result, this.GroupBy, "", 0);
            }

            // WITH CUBE is written whenever the flag is set, whether or not there is a GROUP BY.
            if (this.UseWithCube)
            {
                result.Append(" WITH CUBE ");
            }

            if (this.Having != null)
            {
                if (this.Having.Validation.Valid)
                {
                    result.Append(" HAVING ");
                    result.Append(this.Having.StringValue());
                }
            }
            if (this.OrderBy.Count > 0)
            {
                result.Append(" ORDER BY ");

                StringBuilder orderClause = new StringBuilder();

                // One direction applies to every ORDER BY column, chosen by AscendingOrder, and
                // the default false gives DESC. Example: columns a and b with AscendingOrder false
                // give "ORDER BY a DESC, b DESC".
                if (this.AscendingOrder)
                {
                    ColumnBuilder(orderClause, this.OrderBy, "ASC", 0);
                }
                else
                {
                    ColumnBuilder(orderClause, this.OrderBy, "DESC", 0);
                }
                result.Append(orderClause.ToString());
            }

            return result.ToString();
        }

        /// <summary>
        /// Copies each select column through its own Clone, then reapplies Type and UniqueName, and
        /// Name when it is not null, from the original. Those values therefore match the source
        /// whatever the element's Clone does with them. Calculated columns are cast to
        /// ICalculatedColumn after cloning.
        /// </summary>
        public ElementCollection ColumnsClone()
        {
            SqlServerElementFactory factory = SqlServerElementFactory.getSqlServerElementFactory();
            ElementCollection Columns = new ElementCollection();

            for (int i = 0; i < this.Columns.Count; i++)
            {
                IElement element = null;
                if (this.Columns[i] is CalculatedColumn)
                {
                    element = (ICalculatedColumn)((CalculatedColumn)this.Columns[i]).Clone();
                }
                else
                {
                    element = (Runtime.UAS.AbstractLanguage.IElement) this.Columns[i].Clone();
                }

                if (this.Columns[i].Name != null)
                {
                    element.Name = this.Columns[i].Name;
                }
                element.Type = this.Columns[i].Type;
                element.UniqueName = this.Columns[i].UniqueName;
                Columns.Add(element);
            }

            return Columns;
        }

        /// <summary>
        /// Calculated columns are rebuilt from their Value and Name through the CalculatedColumn
        /// constructor, with TypesExplorer, UniqueName, Type and UseDeclaration copied by hand;
        /// other elements use Clone. Name is then overwritten even when null, unlike in
        /// ColumnsClone.
        /// </summary>
        public ElementCollection GroupByClone()
        {
            ElementCollection groupBys = new ElementCollection();

            for (int i = 0; i < this.GroupBy.Count; i++)
            {
                IElement element=null;
                if (this.GroupBy[i] is CalculatedColumn)
                {
                    element = new CalculatedColumn(((CalculatedColumn)this.GroupBy[i]).Value, ((CalculatedColumn)this.GroupBy[i]).Name);
                    element.TypesExplorer = this.GroupBy[i].TypesExplorer;
                    element.UniqueName = ((CalculatedColumn)this.GroupBy[i]).UniqueName;
                    element.Type = ((CalculatedColumn)this.GroupBy[i]).Type;
                    ((CalculatedColumn)element).UseDeclaration = ((CalculatedColumn)this.GroupBy[i]).UseDeclaration;
                }
                else
                {
                    element = (Runtime.UAS.AbstractLanguage.IElement) this.GroupBy[i].Clone();
                }
                element.Name = this.GroupBy[i].Name;
                element.Type = this.GroupBy[i].Type;
                element.UniqueName = this.GroupBy[i].UniqueName;
                groupBys.Add(element);
            }

            return groupBys;
        }

        /// <summary>
        /// Rebuilds the ORDER BY list the same way GroupByClone rebuilds GROUP BY. The shared
        /// AscendingOrder flag is copied by Clone, not here.
        /// </summary>
        public ElementCollection OrderByClone()
        {
            ElementCollection orderBys = new ElementCollection();

            for (int i = 0; i < this.OrderBy.Count; i++)
            {
                IElement element = null;

                if (this.OrderBy[i] is CalculatedColumn)
                {
                    element = new CalculatedColumn(((CalculatedColumn)this.OrderBy[i]).Value, ((CalculatedColumn)this.OrderBy[i]).Name);
                    element.TypesExplorer = this.OrderBy[i].TypesExplorer;
                    element.UniqueName = ((CalculatedColumn)this.OrderBy[i]).UniqueName;
                    element.Type = ((CalculatedColumn)this.OrderBy[i]).Type;
                    ((CalculatedColumn)element).UseDeclaration = ((CalculatedColumn)this.OrderBy[i]).UseDeclaration;
                }
                else
                {
                    element = (Runtime.UAS.AbstractLanguage.IElement)this.OrderBy[i].Clone();
                }

                element.Name = this.OrderBy[i].Name;
                element.Type = this.OrderBy[i].Type;
                element.UniqueName = this.OrderBy[i].UniqueName;
                orderBys.Add(element);
            }

            return orderBys;
        }

       /// <summary>
       /// Appends columns[index] and everything after it, recursing once per column, so the depth
       /// equals the list length. The last column gets " " plus its suffix even when the suffix is
       /// empty; earlier columns get the suffix only when it is non-empty. Invalid columns are
       /// skipped. Callers pass only non-empty lists with index 0, because an empty list would
       /// index past its end. Example: valid a and b with suffix "ASC" give "a ASC", then ", ",
       /// then "b ASC".
       /// </summary>
       private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix, int index)
        {
            if (columns.Count - index == 1)
            {
                if (columns[index].Validation.Valid)
                {
                    sb.Append(columns[index].StringValue() + " " + columnSuffix);
                }
                return sb;
            }

            if (columns[index].Validation.Valid)
            {
                sb.Append(columns[index].StringValue() + (columnSuffix.Length > 0 ? " " + columnSuffix : ""));
            }

            // A separator is written only when some column up to this one and the next column
            // are valid.
            if (Databases.Translation.Helpers.HasValidColumn(columns, index))
            {
                if (columns[index + 1].Validation.Valid)
                {
                    sb.Append(", ");
                }
            }
            
			ColumnBuilder(sb, columns, columnSuffix, index + 1);

            return sb;
        }

        /// <summary>
        /// Offset, UseOffset, UseInTo, InToClause, UseWithCube and NoFromClause are copied along
        /// with the other settings.
        /// </summary>
        public override object Clone()
        {
            // UseTop is assigned before UsePercentInTop because that setter throws if percent is
            // set while UseTop is still false. SelectAll is read through its getter, so a source
            // that has columns copies it as false.
            Select element = new Select(this.Name);
            element.TypesExplorer = this.TypesExplorer;

            element.Distinct = this.Distinct;
            element.SelectAll = this.SelectAll;
            element.AscendingOrder = this.AscendingOrder;
            element.Top = this.Top;
            element.UseTop = this.UseTop;
            element.Tag = this.Tag;
            element.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) element.InToClause = (IElement)this.InToClause.Clone();
            Databases.Translation.Helpers.CopySelectOptions(this, element);

            if (this.SructedTableName != null)
            {
                element.SructedTableName = (Runtime.UAS.AbstractLanguage.IElement)this.SructedTableName.Clone();
            }

            // A null or empty Type leaves the constructor's "Select" in the copy.
            if (this.Type != null && this.Type != "")
            {
                element.Type = this.Type;
            }

            // A WHERE clause that is not valid is dropped from the copy, while HAVING below is
            // copied whatever its validity.
            if (this.WhereClause != null )
            {
                if (this.WhereClause.Validation.Valid)
                {
                    element.WhereClause = (Runtime.UAS.AbstractLanguage.IElement)this.WhereClause.Clone();
                }
            }

            // Each clone method returns a non-null collection, so the Columns setter does not
            // switch on SelectAll here.
            element.Columns = this.ColumnsClone();
            element.GroupBy = this.GroupByClone();
            element.OrderBy = this.OrderByClone();

            if (this.Having != null)
            {
                element.Having = (Runtime.UAS.AbstractLanguage.IElement)this.Having.Clone();
            }

            return element;
        }

        /// <summary>
        /// Builds the same copy as Clone, but passes referencesList and index down to every child's
        /// ReferencesClone and also copies the References list. When index contains the original,
        /// the new Select is added to referencesList. Unlike Clone, the WHERE clause is copied even
        /// when it is not valid.
        /// </summary>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            Select element = new Select(this.Name);
            element.TypesExplorer = this.TypesExplorer;

            element.Distinct = this.Distinct;
            element.SelectAll = this.SelectAll;
            element.AscendingOrder = this.AscendingOrder;
            element.Top = this.Top;
            element.UseTop = this.UseTop;
            element.Tag = this.Tag;
            element.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) element.InToClause = this.InToClause.ReferencesClone(referencesList, index);
            Databases.Translation.Helpers.CopySelectOptions(this, element);

            for (int i = 0; i < this.References.Count; i++)
            {
                element.References.Add(((IElement)this.References[i]).ReferencesClone(referencesList, index));
            }

            if (this.SructedTableName != null)
            {
                element.SructedTableName = this.SructedTableName.ReferencesClone(referencesList, index);
            }

            if (this.Type != null && this.Type != "")
            {
                element.Type = this.Type;
            }

            if (this.WhereClause != null)
            {
                element.WhereClause = this.WhereClause.ReferencesClone(referencesList, index);
            }

            // Columns, GROUP BY and ORDER BY are appended to the empty lists that the new Select's
            // constructor made. For columns, Name is kept from the original only when it is
            // non-null; for the other two lists it is always kept.
            for (int i = 0; i < this.Columns.Count; i++)
            {
                Runtime.UAS.AbstractLanguage.IElement clone = null;

                if (this.Columns[i] is CalculatedColumn)
                {
                    clone = (ICalculatedColumn)this.Columns[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    clone = this.Columns[i].ReferencesClone(referencesList, index);
                }

                if (this.Columns[i].Name != null)
                {
                    clone.Name = this.Columns[i].Name;
                }
                clone.Type = this.Columns[i].Type;
                clone.UniqueName = this.Columns[i].UniqueName;
                element.Columns.Add(clone);
            }

            for (int i = 0; i < this.GroupBy.Count; i++)
            {
                Runtime.UAS.AbstractLanguage.IElement clone = null;

                if (this.GroupBy[i] is CalculatedColumn)
                {
                    clone = (ICalculatedColumn)this.GroupBy[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    clone = this.GroupBy[i].ReferencesClone(referencesList, index);
                }

                clone.Name = this.GroupBy[i].Name;
                clone.Type = this.GroupBy[i].Type;
                clone.UniqueName = this.GroupBy[i].UniqueName;
                element.GroupBy.Add(clone);
            }

            for (int i = 0; i < this.OrderBy.Count; i++)
            {
                Runtime.UAS.AbstractLanguage.IElement clone = null;

                if (this.OrderBy[i] is CalculatedColumn)
                {
                    clone = ((Runtime.UAS.AbstractLanguage.IElement) (ICalculatedColumn)this.OrderBy[i]).ReferencesClone(referencesList, index);
                }
                else
                {
                    clone = this.OrderBy[i].ReferencesClone(referencesList, index);
                }

                clone.Name = this.OrderBy[i].Name;
                clone.Type = this.OrderBy[i].Type;
                clone.UniqueName = this.OrderBy[i].UniqueName;
                element.OrderBy.Add(clone);
            }

            if (this.Having != null)
            {
                element.Having = this.Having.ReferencesClone(referencesList, index);
            }

            if (index.Contains(this))
            {
                referencesList.Add(element);
            }

            return element;
        }

        public string Serialize()
        {
            return null;
        }

        void Runtime.UAS.AbstractLanguage.ISerialize.Serialize(System.IO.StreamWriter writer)
        {
        }
    }
}
