/*
 * Models one SELECT statement as a tree of elements and renders it as PostgreSQL text. Callers set
 * flags and child elements through the properties. Validation checks that the statement has
 * columns and, unless told otherwise, a table. StringValue walks the parts in clause order, asks
 * each child for its own StringValue and leaves out children that fail their own validation.
 * ColumnBuilder joins the select list, GROUP BY and ORDER BY, while Clone and ReferencesClone make
 * deep copies, the second passing one reference list and index through every child so links
 * between elements are rebuilt in the copy.
 */
using System;
using System.Text;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;


namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation
{
    /// <summary>
    /// The internal constructor keeps creation inside this assembly, where the factory's "select"
    /// case and both clone methods use it.
    /// </summary>
    public class Select : Element, ISelect, ISerialize
    {
        private bool distinct;
        private bool selectAll;
        private bool useTop;
        private bool usePercentInTop;
        private bool ascending;
        private bool useInto;

        /// <summary>
        /// top is written as the LIMIT row count only when useTop is set, and offset is written
        /// after OFFSET only when useOffset is set; neither value is range-checked.
        /// </summary>
        private long top;
        private long offset;
        private bool useOffset;

        /// <summary>
        /// A null child element means its clause is left out of the rendered text.
        /// </summary>
        private IElement whereClause;
        private ElementCollection columns;
        private ElementCollection orderBy;
        private ElementCollection groupBy;
        private IElement structedTableName;
        private IElement inToClause;
        private IElement having;
        private bool useWithCube = false;

        /// <summary>
        /// When true, Validation accepts a statement that has no table element.
        /// </summary>
        private bool noFromClause;


        internal Select(string name)
        {
            // All three collections start empty so the Count checks in Validation and StringValue
            // never meet null; the flags start false and Type is fixed to "Select".
            this.distinct = false;
            this.ascending = false;
            this.usePercentInTop = false;
            this.useWithCube = false;
            this.whereClause = null;
            this.columns = new ElementCollection();
            this.orderBy = new ElementCollection();
            this.groupBy = new ElementCollection();
            Type = "Select";
            Name = name;

            this.OrderByDirections = new List<OrderByDirection>();
        }

        #region ISelect Members

        public List<OrderByDirection> OrderByDirections
        {
            get;
            set;
        }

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

        public bool AscendingOrder
        {
            get { return this.ascending; }
            set { this.ascending = value; }
        }

        public bool Distinct
        {
            get { return this.distinct; }
            set { this.distinct = value; }
        }

        /// <summary>
        /// Drives the LIMIT clause in StringValue, with Top as the row count, and must be true
        /// before UsePercentInTop may be turned on.
        /// </summary>
        public bool UseTop
        {
            get { return this.useTop; }
            set { this.useTop = value; }
        }

        public bool UseInTo
        {
            get { return this.useInto; }
            set { this.useInto = value; }
        }

        public bool UseWithCube
        {
            get { return this.useWithCube; }
            set { this.useWithCube = value; }
        }

        public bool UsePercentInTop
        {
            get { return this.usePercentInTop; }
            set
            {
                // Setting the percent flag to true while UseTop is false throws ArgumentException,
                // and setting it to false always succeeds, so UseTop has to be assigned first, as
                // Clone does.
                if (UseTop == false)
                {
                    if (value == true)
                    {
                        throw new ArgumentException("Cant use Percent if not using Top");
                    }
                }
                this.usePercentInTop = value;
            }
        }

        public bool SelectAll
        {
            get
            {
                // Columns override the flag: a non-empty Columns clears the stored value, and it
                // stays false after the columns are emptied until SelectAll is set again.
                if (Columns.Count > 0)
                {
                    this.selectAll = false;
                }
                return this.selectAll;
            }
            set
            {
                this.selectAll = value;
            }
        }

        public bool NoFromClause
        {
            get { return noFromClause; }
            set { noFromClause = value; }
        }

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
        /// an object representing the structured table name part from the select clause in a sql statement
        /// for example trdb.dbo.table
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
                return having;
            }
            set
            {
                this.having = value;
            }
        }

        /// <summary>
        /// The columns that are to be selected from the database
        /// </summary>
        public ElementCollection Columns
        {
            get
            {
                return this.columns;
            }
            // Assigning null turns on SelectAll and stores an empty collection, so the
            // Columns.Count calls in SelectAll and Validation still work.
            set
            {
                if (value == null)
                {
                    this.SelectAll = true;
                    value = new ElementCollection();
                }

                this.columns = value;
            }
        }

        /// <summary>
        /// the column to order by
        /// </summary>
        public ElementCollection OrderBy
        {
            get
            {
                return this.orderBy;
            }
            set
            {
                this.orderBy = value;
            }
        }

        public ElementCollection GroupBy
        {
            get
            {
                return this.groupBy;
            }
            set
            {
                this.groupBy = value;
            }
        }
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
        #endregion

        #region IElement Members

        public override ElementValidation Validation
        {
            get
            {
                // && binds tighter than ||, so the statement is invalid when it has no columns and
                // is not SELECT *, or when it needs a FROM clause (NoFromClause false) but has no
                // table. For example, one column, NoFromClause false and a table set give Valid =
                // true. The shared validation object is rewritten on every read.
                if ((SelectAll == false 
                    && Columns.Count == 0) || !NoFromClause && SructedTableName == null)
                {
                    this.validation.Valid = false;
                }
                else
                {
                    this.validation.Valid = true;
                }

                return this.validation;
            }
            set
            {
                base.Validation = value;
            }
        }
        #endregion
        #region IElement Members
        /// <summary>
        /// This function generates the machine readable string values of the current object
        /// </summary>
        /// <returns>The string representation</returns>
        public override string StringValue()
        {
            // StringValue writes clauses in SQL order: columns, INTO, FROM, WHERE, GROUP BY, WITH
            // CUBE, HAVING, ORDER BY, then LIMIT and OFFSET.
            int numberOfRefs = References.Count;
            System.Text.StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            if (Distinct == true)
            {
                sb.Append("DISTINCT ");
            }
            // PERCENT follows SELECT/DISTINCT only when both UseTop and the percent flag are set;
            // the row count itself comes later, in LIMIT.
            if (UseTop == true && usePercentInTop == true)
            {
                sb.Append(" PERCENT ");
            }
            // SELECT * takes precedence over explicit columns. With neither, the placeholder
            // NO_COLUMNS is written, which is the same case Validation marks invalid.
            if (SelectAll == true)
            {
                sb.Append("* ");
            }
            else if (Columns.Count != 0)
            {
                sb = this.ColumnBuilder(sb, Columns, "", 0);
            }
            else
            {
                sb.Append("NO_COLUMNS");
            }

            // INTO needs both the flag and an element; either one alone writes nothing.
            if (useInto && InToClause != null)
            {
                sb.Append(" INTO " + InToClause.StringValue());
            }

            // The table is written only when its own validation passes, so an invalid table drops
            // the whole FROM clause instead of throwing.
            if (structedTableName != null && structedTableName.Validation.Valid)
            {
                sb.Append(" FROM ");
                sb.Append(structedTableName.StringValue());
            }
            if (WhereClause != null && WhereClause.Validation.Valid)
            {
                sb.Append(" WHERE ");
                sb.Append(WhereClause.StringValue());
            }
            if (GroupBy.Count > 0)
            {
                sb.Append(" GROUP BY ");
                sb = this.ColumnBuilder(sb, GroupBy, "", 0);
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

            // The single AscendingOrder direction applies to every ORDER BY column: columns a and
            // b with AscendingOrder false render as "a DESC, b DESC".
            if (OrderBy.Count > 0)
            {
                sb.Append(" ORDER BY ");
                StringBuilder columnBuilder = new StringBuilder();
                if (this.AscendingOrder == true)
                {
                    columnBuilder = this.ColumnBuilder(columnBuilder, OrderBy, "ASC", 0);
                }
                else
                {
                    columnBuilder = this.ColumnBuilder(columnBuilder, OrderBy, "DESC", 0);
                }
                sb.Append(columnBuilder.ToString());
            }


            if (UseTop == true)
            {
                sb.Append(" LIMIT " + Top.ToString() + " ");
            }
            // OFFSET does not depend on LIMIT and is written even when UseTop is false.
            if (UseOffset == true)
            {
                sb.Append(" OFFSET " + Offset.ToString() + " ");
            }
            return sb.ToString();
        }
        #endregion
        #region ICloneable Members

        /// <summary>
        /// Each column is deep-copied with its own Clone. Name is copied over only when not null,
        /// so a non-null name on the clone survives a null source name, and Type and UniqueName are
        /// always copied. The result is a new collection in the same order.
        /// </summary>
        public ElementCollection ColumnsClone()
        {
            SqlServerElementFactory sqlServerElementFactory = SqlServerElementFactory.getSqlServerElementFactory();
            ElementCollection clone = new ElementCollection();
            for (int i = 0; i < this.Columns.Count; i++)
            {
                IElement tmp_clone = null;
                if (this.Columns[i] is CalculatedColumn)
                    tmp_clone = (ICalculatedColumn)this.Columns[i].Clone();
                else
                    tmp_clone = (IElement)this.Columns[i].Clone();

                if (this.Columns[i].Name != null)
                {
                    tmp_clone.Name = this.Columns[i].Name;
                }
                tmp_clone.Type = this.Columns[i].Type;
                tmp_clone.UniqueName = this.Columns[i].UniqueName;
                clone.Add(tmp_clone);

            }
            return clone;
        }
        /// <summary>
        /// Calculated columns are rebuilt through the constructor from Value and Name, and
        /// TypesExplorer, UniqueName, Type and UseDeclaration are copied by hand. Other elements
        /// use Clone. Unlike ColumnsClone, Name is copied even when null.
        /// </summary>
        public ElementCollection GroupByClone()
        {
            ElementCollection clone = new ElementCollection();
            for (int i = 0; i < this.GroupBy.Count; i++)
            {
                IElement tmp_clone = null;
                if (this.GroupBy[i] is CalculatedColumn)
                {
                    tmp_clone = new CalculatedColumn((this.GroupBy[i] as CalculatedColumn).Value, (this.GroupBy[i] as CalculatedColumn).Name);
                    tmp_clone.TypesExplorer = this.GroupBy[i].TypesExplorer;
                    tmp_clone.UniqueName = (this.GroupBy[i] as CalculatedColumn).UniqueName;
                    tmp_clone.Type = (this.GroupBy[i] as CalculatedColumn).Type;
                    (tmp_clone as ICalculatedColumn).UseDeclaration = (this.GroupBy[i] as CalculatedColumn).UseDeclaration;
                }
                else
                    tmp_clone = (IElement)this.GroupBy[i].Clone();


                tmp_clone.Name = this.GroupBy[i].Name;
                tmp_clone.Type = this.GroupBy[i].Type;
                tmp_clone.UniqueName = this.GroupBy[i].UniqueName;
                clone.Add(tmp_clone);

            }
            return clone;
        }

        /// <summary>
        /// Uses the same per-element copy as GroupByClone and keeps element order, so the copy
        /// renders the same ORDER BY sequence.
        /// </summary>
        public ElementCollection OrderByClone()
        {
            ElementCollection clone = new ElementCollection();
            for (int i = 0; i < this.OrderBy.Count; i++)
            {
                IElement tmp_clone = null;
                if (this.OrderBy[i] is CalculatedColumn)
                {
                    tmp_clone = new CalculatedColumn((this.OrderBy[i] as CalculatedColumn).Value, (this.OrderBy[i] as CalculatedColumn).Name);
                    tmp_clone.TypesExplorer = this.OrderBy[i].TypesExplorer;
                    tmp_clone.UniqueName = (this.OrderBy[i] as CalculatedColumn).UniqueName;
                    tmp_clone.Type = (this.OrderBy[i] as CalculatedColumn).Type;
                    (tmp_clone as ICalculatedColumn).UseDeclaration = (this.OrderBy[i] as CalculatedColumn).UseDeclaration;
                }
                else
                    tmp_clone = (IElement)this.OrderBy[i].Clone();


                tmp_clone.Name = this.OrderBy[i].Name;
                tmp_clone.Type = this.OrderBy[i].Type;
                tmp_clone.UniqueName = this.OrderBy[i].UniqueName;
                clone.Add(tmp_clone);

            }

            return clone;
        }


        /// <summary>
        /// This function is used for making all the SQL columns syntax strings
        /// </summary>
        /// <param name="sb">The StringBuilder object containing the current string.</param>
        /// <param name="columns">The columns we need to build there string for.</param>
        /// <param name="columnSuffix">The suffix of the SQL syntax for the given statement (like ORDER BY).</param>
        /// <param name="index">The index of the column we are currently handling.</param>
        /// <returns>An object of type string builder containing the final SQL syntax.</returns>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix, int index)
        {
            // Recursive: each call renders columns[index] and recurses with index + 1 down to the
            // last element, so recursion depth equals the column count. index must be below
            // columns.Count, which is why every caller checks for a non-empty collection first.
            // The last element always gets a space before the suffix, so with an empty suffix
            // GROUP BY a, b renders as "a, b ".
            if ((columns.Count - index) == 1) // this is the last element
            {
                if (columns[index].Validation.Valid)
                {
                    sb.Append(columns[index].StringValue() + " " + columnSuffix);
                }
                return sb;
            }

            // An element that fails validation writes nothing but is still recursed past. Non-last
            // elements add the suffix only when it is non-empty.
            if (columns[index].Validation.Valid)
            {
                sb.Append(columns[index].StringValue() + (columnSuffix.Length > 0 ? " " + columnSuffix : ""));
            }
            // The comma is written only when Helpers.HasValidColumn passes for this index and the
            // next element validates.
            if (Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid)
            {
                sb.Append(", ");
            }


            // The return value is ignored because every call appends to the same builder the
            // caller holds.
            ColumnBuilder(sb, columns, columnSuffix, index + 1);

            return sb;
        }

        /// <summary>
        /// The copy gets its own InTo, table, where, having and column-list elements. Assigning
        /// through the properties means SelectAll is read through its getter, so a source that has
        /// columns copies false.
        /// </summary>
        public override Object Clone()
        {
            Select select = new Select(this.Name);
            select.TypesExplorer = this.TypesExplorer;
            select.Distinct = this.Distinct;
            select.SelectAll = this.SelectAll;
            select.AscendingOrder = this.AscendingOrder;
            select.Top = this.Top;
            select.UseTop = this.UseTop;
            select.Tag = this.Tag;
            // This must follow the UseTop assignment, because the UsePercentInTop setter throws
            // ArgumentException while UseTop is still false.
            select.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) select.InToClause = (IElement)this.InToClause.Clone();
            Databases.Translation.Helpers.CopySelectOptions(this, select);

            if (this.SructedTableName != null)
            {
                select.SructedTableName = (IElement)this.SructedTableName.Clone();
            }

            if (this.Type != null && this.Type != "")
            {
                select.Type = this.Type;
            }

            // Only a where clause that passes validation at copy time is copied; StringValue would
            // omit an invalid one anyway.
            if (this.WhereClause != null && this.WhereClause.Validation.Valid)
            {
                select.WhereClause = (IElement)this.WhereClause.Clone();
            }

            // The clone helpers return fresh collections, so the copy shares no column lists with
            // this statement.
            select.Columns = this.ColumnsClone();
            select.GroupBy = this.GroupByClone();
            select.OrderBy = this.OrderByClone();

            if (this.Having != null)
            {
                select.Having = (IElement)this.Having.Clone();
            }


            return select;
        }

        /// <summary>
        /// Works like Clone, but every child is copied through its own ReferencesClone with the
        /// same referencesList and index, so elements that point at each other are matched up in
        /// the copy. Unlike Clone, it also copies References, and it copies the where clause
        /// whatever its validity.
        /// </summary>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            Select select = new Select(this.Name);
            select.TypesExplorer = this.TypesExplorer;
            select.Distinct = this.Distinct;
            select.SelectAll = this.SelectAll;
            select.AscendingOrder = this.AscendingOrder;
            select.Top = this.Top;
            select.UseTop = this.UseTop;
            select.Tag = this.Tag;
            select.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) select.InToClause = this.InToClause.ReferencesClone(referencesList, index);
            Databases.Translation.Helpers.CopySelectOptions(this, select);


            for (int i = 0; i < this.References.Count; i++)
            {
                select.References.Add(((IElement)this.References[i]).ReferencesClone(referencesList, index));
            }


            if (this.SructedTableName != null)
            {
                select.SructedTableName = this.SructedTableName.ReferencesClone(referencesList, index);
            }



            if (this.Type != null && this.Type != "")
            {
                select.Type = this.Type;
            }

            if (this.WhereClause != null)
            {
                select.WhereClause = this.WhereClause.ReferencesClone(referencesList, index);
            }
            // The copies are added to the empty collections the constructor created instead of
            // being assigned, so the Columns setter is not involved.
            for (int i = 0; i < this.Columns.Count; i++)
            {
                IElement tmp_clone = null;
                if (this.Columns[i] is CalculatedColumn)
                    tmp_clone = (ICalculatedColumn)this.Columns[i].ReferencesClone(referencesList, index);
                else
                    tmp_clone = this.Columns[i].ReferencesClone(referencesList, index);

                if (this.Columns[i].Name != null)
                {
                    tmp_clone.Name = this.Columns[i].Name;
                }
                tmp_clone.Type = this.Columns[i].Type;
                tmp_clone.UniqueName = this.Columns[i].UniqueName;
                select.Columns.Add(tmp_clone);

            }
            for (int i = 0; i < this.GroupBy.Count; i++)
            {
                IElement tmp_clone = null;
                if (this.GroupBy[i] is CalculatedColumn)
                    tmp_clone = (ICalculatedColumn)this.GroupBy[i].ReferencesClone(referencesList, index);
                else
                    tmp_clone = this.GroupBy[i].ReferencesClone(referencesList, index);


                tmp_clone.Name = this.GroupBy[i].Name;
                tmp_clone.Type = this.GroupBy[i].Type;
                tmp_clone.UniqueName = this.GroupBy[i].UniqueName;
                select.GroupBy.Add(tmp_clone);

            }
            for (int i = 0; i < this.OrderBy.Count; i++)
            {
                IElement tmp_clone = null;
                if (this.OrderBy[i] is CalculatedColumn)
                    tmp_clone = ((ICalculatedColumn)this.OrderBy[i]).ReferencesClone(referencesList, index);
                else
                    tmp_clone = this.OrderBy[i].ReferencesClone(referencesList, index);


                tmp_clone.Name = this.OrderBy[i].Name;
                tmp_clone.Type = this.OrderBy[i].Type;
                tmp_clone.UniqueName = this.OrderBy[i].UniqueName;
                select.OrderBy.Add(tmp_clone);

            }
            if (this.Having != null)
            {
                select.Having = this.Having.ReferencesClone(referencesList, index);
            }

            // When this statement is a key in index, its copy is recorded in referencesList so the
            // other elements being copied can link to it.
            if (index.Contains(this))
            {
                referencesList.Add(select);
            }


            return select;
        }

        #endregion

        #region ISerialize Members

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
