/*
 * Models one SELECT statement as an element tree and renders it as SQL text. Flags and clause
 * elements are set through properties. StringValue writes them in a fixed clause order, with the
 * row count and offset emitted as LIMIT and OFFSET at the end. Validation reports whether the
 * statement has a column list (or SelectAll) and a FROM source (unless NoFromClause). Clone builds
 * a copy with the three per-collection clone helpers, while ReferencesClone rebuilds each child
 * through its own ReferencesClone so that copies of elements listed in index are gathered into
 * referencesList.
 */
using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using Prism.Runtime.UAS.AbstractLanguage;

using Prism.Runtime.Common.Graphs;
using System.Collections;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases.Hydra.Translation
{
    public class Select : Element, ISelect, IElement, ISerialize, Prism.Runtime.Common.Graphs.INode, System.ICloneable
    {
        public List<OrderByDirection> OrderByDirections { get; set; }
        private bool distinct;
        private bool selectAll;
        private bool useTop;
        private bool usePercentInTop;
        /// <summary>
        /// Direction applied to every ORDER BY column: true gives ASC, false (the default) gives
        /// DESC.
        /// </summary>
        private bool ascending;
        private bool useInto;
        /// <summary>
        /// Row count written as LIMIT when useTop is set.
        /// </summary>
        private long top;
        /// <summary>
        /// Written as OFFSET only when useOffset is set, independently of useTop.
        /// </summary>
        private long offset;
        private bool useOffset;
        private IElement whereClause;
        private ElementCollection columns;
        private ElementCollection orderBy;
        private ElementCollection groupBy;
        /// <summary>
        /// FROM source. StringValue skips FROM when it is null or invalid, but Validation only
        /// checks that it is non-null, and skips even that check when noFromClause is set.
        /// </summary>
        private IElement structedTableName;
        private IElement inToClause;
        private IElement having;
        private bool useWithCube;
        private bool noFromClause;

        /// <summary>
        /// A new Select has empty collections and every flag off, so it fails Validation until
        /// columns or SelectAll are given and either a table name is set or NoFromClause is turned
        /// on.
        /// </summary>
        internal Select(String name)
        {
            this.distinct = false;
            this.ascending = false;
            this.usePercentInTop = false;
            this.useWithCube = false;
            this.whereClause = null;
            this.columns = new ElementCollection();
            this.orderBy = new ElementCollection();
            this.groupBy = new ElementCollection();
            this.Type = "Select";
            this.Name = name;
            this.OrderByDirections = new List<OrderByDirection>();
        }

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

        public bool UseInTo
        {
            get
            {
                return this.useInto;
            }
            set
            {
                this.useInto = value;
            }
        }

        public bool UseWithCube
        {
            get
            {
                return this.useWithCube;
            }
            set
            {
                this.useWithCube = value;
            }
        }

        /// <summary>
        /// Order of calls matters: UseTop must already be true before this is set to true, or
        /// ArgumentException is thrown; setting it to false is always allowed. Turning UseTop off
        /// later leaves this flag as it was.
        /// </summary>
        public bool UsePercentInTop
        {
            get
            {
                return this.usePercentInTop;
            }
            set
            {
                if (this.UseTop == false)
                {
                    if (value == true)
                    {
                        throw new ArgumentException("Cant use Percent if not using Top");
                    }
                }
                this.usePercentInTop = value;
            }
        }

        /// <summary>
        /// Reading with any columns present writes false into the field, so the flag stays off even
        /// after the columns are removed. Example: set SelectAll true, add a column, read (false),
        /// clear the columns, read again: still false.
        /// </summary>
        public bool SelectAll
        {
            get
            {
                if (Columns.Count > 0)
                {
                    selectAll = false;
                }

                return selectAll;
            }
            set
            {
                this.selectAll = value;
            }
        }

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

        public IElement SructedTableName
        {
            get
            {
                return this.structedTableName;
            }
            set
            {
                structedTableName = value;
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
                return this.columns;
            }
            set
            {
                // A null collection turns on SelectAll and is stored as an empty collection, so
                // later reads of Columns.Count still work.
                if (value == null)
                {
                    SelectAll = true;
                    value = new ElementCollection();
                }

                this.columns = value;
            }
        }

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

        /// <summary>
        /// Recomputed into the inherited validation object on every read. It is invalid when there
        /// is no column list and SelectAll is off, or when a FROM source is required and
        /// SructedTableName is null. Example: SelectAll on with NoFromClause set is valid even with
        /// no table.
        /// </summary>
        public override ElementValidation Validation
        {
            get
            {
                if ((!SelectAll && Columns.Count == 0) || (!noFromClause && SructedTableName == null))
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
        /// Example: one column a, table t, and UseTop with Top 10 render "SELECT a  FROM t LIMIT 10
        /// "; the doubled space comes from the trailing space ColumnBuilder leaves after the last
        /// column.
        /// </summary>
        public override string StringValue()
        {
            StringBuilder selectStringBuilder = new StringBuilder();

            selectStringBuilder.Append("SELECT ");

            if (Distinct)
            {
                selectStringBuilder.Append("DISTINCT ");
            }

            // Only the PERCENT keyword is written here, right after SELECT or DISTINCT; the row
            // count itself is written as LIMIT near the end.
            if (UseTop == true)
            {
                if (usePercentInTop == true)
                {
                    selectStringBuilder.Append(" PERCENT ");
                }
            }

            if (SelectAll == true)
            {
                selectStringBuilder.Append("* ");
            }
            else
            {
                // Reached when there are no columns and SelectAll is off, which is also a case
                // Validation rejects.
                if (Columns.Count == 0)
                {
                    selectStringBuilder.Append("NO_COLUMNS");
                }
                else
                {
                    this.ColumnBuilder(selectStringBuilder, this.Columns, "", 0);
                }
            }

            // INTO needs both the UseInTo flag and a non-null clause; either one alone writes
            // nothing.
            if (useInto && InToClause != null)
            {
                selectStringBuilder.Append(" INTO " + InToClause.StringValue());
            }

            // FROM, WHERE and HAVING are each written only when their element exists and reports
            // itself valid; an invalid one is left out without error.
            if (this.structedTableName != null && this.structedTableName.Validation.Valid)
            {
                selectStringBuilder.Append(" FROM ");
                selectStringBuilder.Append(structedTableName.StringValue());
            }

            if (this.WhereClause != null && this.WhereClause.Validation.Valid)
            {
                selectStringBuilder.Append(" WHERE ");
                selectStringBuilder.Append(this.WhereClause.StringValue());
            }

            // GROUP BY passes an empty suffix, so its items are joined by commas alone.
            if (this.GroupBy.Count > 0)
            {
                selectStringBuilder.Append(" GROUP BY ");
                this.ColumnBuilder(selectStringBuilder, this.GroupBy, "",0);
            }

            if (UseWithCube)
            {
                selectStringBuilder.Append(" WITH CUBE ");
            }

            if (this.Having != null&&Having.Validation.Valid)
            {
                selectStringBuilder.Append(" HAVING ");
                selectStringBuilder.Append(Having.StringValue());
            }

            // Every ORDER BY column gets the same direction from AscendingOrder. Example: valid
            // columns x, y with AscendingOrder true give " ORDER BY x ASC, y ASC".
            if (this.OrderBy.Count > 0)
            {
                selectStringBuilder.Append(" ORDER BY ");
                StringBuilder builder2 = new StringBuilder();
                if (this.AscendingOrder == true)
                {
                    this.ColumnBuilder(builder2, this.OrderBy, "ASC",0);
                }
                else
                {
                    this.ColumnBuilder(builder2, this.OrderBy, "DESC",0);
                }
                selectStringBuilder.Append(builder2.ToString());
            }

            // LIMIT and OFFSET are independent: UseOffset without UseTop writes OFFSET alone, and
            // UseTop with Top 0 writes LIMIT 0.
            if (UseTop)
            {
               selectStringBuilder.Append(" LIMIT " + this.Top+" ");
            }

            if (UseOffset)
            {
               selectStringBuilder.Append(" OFFSET " + this.Offset + " ");
            }

            return selectStringBuilder.ToString();
        }

        /// <summary>
        /// Each column is copied through ICloneable, so every column must implement it;
        /// CalculatedColumn items get their Value deep-copied by CalculatedColumn.Clone. The
        /// original's Type and UniqueName always overwrite the copy's, and so does its Name unless
        /// that Name is null.
        /// </summary>
        public ElementCollection ColumnsClone()
        {
            HydraElementFactory serverElementFactory = HydraElementFactory.getHydraElementFactory();

            ElementCollection clone = new ElementCollection();
            IElement element;
            for (int i = 0; i < Columns.Count; i++)
            {
                element=null;
                if (this.Columns[i] is CalculatedColumn)
                {
                    element = (ICalculatedColumn)((ICloneable)this.Columns[i]).Clone();
                }
                else
                {
                    element = (IElement)((ICloneable)this.Columns[i]).Clone();
                }
                if (this.Columns[i].Name != null)
                {
                    element.Name = this.Columns[i].Name;
                }
                element.Type = this.Columns[i].Type;
                element.UniqueName = this.Columns[i].UniqueName;
                clone.Add(element);
            }
            return clone;
        }

        /// <summary>
        /// CalculatedColumn items are rebuilt directly, so the copy shares the original's Value
        /// object instead of cloning it as ColumnsClone does; other items go through ICloneable.
        /// Name, Type and UniqueName are then copied for every item, including a null Name.
        /// </summary>
        public ElementCollection GroupByClone()
        {
            ElementCollection clone = new ElementCollection();
            IElement element;
            for (int i = 0; i < this.GroupBy.Count; i++)
            {
                if (this.GroupBy[i] is CalculatedColumn)
                {
                    element = new CalculatedColumn(((CalculatedColumn)(object)this.GroupBy[i]).Value, ((CalculatedColumn)(object)this.GroupBy[i]).Name);
                    element.TypesExplorer = this.GroupBy[i].TypesExplorer;
                    element.UniqueName = ((CalculatedColumn)(object)this.GroupBy[i]).UniqueName;
                    element.Type = ((CalculatedColumn)(object)this.GroupBy[i]).Type;
                    ((CalculatedColumn)(object)element).UseDeclaration = ((CalculatedColumn)(object)this.GroupBy[i]).UseDeclaration;
                }
                else
                {
                    element = (IElement)((ICloneable)this.GroupBy[i]).Clone();
                }
                element.Name = GroupBy[i].Name;
                element.Type = GroupBy[i].Type;
                element.UniqueName = GroupBy[i].UniqueName;
                clone.Add(element);
            }
            return clone;
        }

        /// <summary>
        /// Same copying rules as GroupByClone: CalculatedColumn items share their Value with the
        /// original, and other items are cloned through ICloneable.
        /// </summary>
        public ElementCollection OrderByClone()
        {
            ElementCollection clone = new ElementCollection();
            IElement element;
            for (int i = 0; i < this.OrderBy.Count; i++)
            {
                if (this.OrderBy[i] is CalculatedColumn)
                {
                    element = new CalculatedColumn(((CalculatedColumn)(object)this.OrderBy[i]).Value, ((CalculatedColumn)(object)this.OrderBy[i]).Name);
                    element.TypesExplorer = this.OrderBy[i].TypesExplorer;
                    element.UniqueName = ((CalculatedColumn)(object)this.OrderBy[i]).UniqueName;
                    element.Type = ((CalculatedColumn)(object)this.OrderBy[i]).Type;
                    ((CalculatedColumn)(object)element).UseDeclaration = ((CalculatedColumn)(object)this.OrderBy[i]).UseDeclaration;
                }
                else
                {
                    element = (IElement)((ICloneable)this.OrderBy[i]).Clone();
                }
                element.Name = OrderBy[i].Name;
                element.Type = OrderBy[i].Type;
                element.UniqueName = OrderBy[i].UniqueName;
                clone.Add(element);
            }
            return clone;
        }

        /// <summary>
        /// Recursively appends columns from index on, with the suffix after each and commas
        /// between. Example: columns a,b with "ASC" give "a ASC, b ASC". Invalid columns are
        /// skipped. An empty collection must not be passed.
        /// </summary>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix, int index)
        {
            // The last item always gets a space plus the suffix, even when the suffix is empty,
            // which leaves a trailing space; earlier items get the suffix only when it is
            // non-empty. Recursion depth equals the number of items from index on.
            if (columns.Count - index == 1)
            {
                if (columns[index].Validation.Valid)
                {
                    sb.Append(columns[index].StringValue() + " " + columnSuffix);
                }
                return sb;
            }
            else
            {
                if (columns[index].Validation.Valid)
                {
                    sb.Append(columns[index].StringValue() + (columnSuffix.Length > 0 ? " " + columnSuffix : ""));
                }
                // A comma is written only when the next item is valid and Helpers.HasValidColumn
                // accepts this position, so an invalid next item adds no separator of its own.
                if (Databases.Translation.Helpers.HasValidColumn(columns, index) && (columns[index + 1].Validation.Valid))
                {
                    sb.Append(", ");
                }
                this.ColumnBuilder(sb, columns, columnSuffix, index + 1);
            }
            return sb;
        }

        /// <summary>
        /// UseTop is assigned before UsePercentInTop so the percent setter does not throw.
        /// SelectAll is read through its getter and so copies as false whenever columns exist. An
        /// invalid WHERE clause is dropped from the copy, while Having is cloned whatever its
        /// validity.
        /// </summary>
        public override object Clone()
        {
            Select select = new Select(Name);
            select.TypesExplorer = TypesExplorer;
            select.Distinct = Distinct;
            select.SelectAll = SelectAll;
            select.AscendingOrder = AscendingOrder;
            select.Top = Top;
            select.UseTop = UseTop;
            select.Tag = Tag;
            select.UsePercentInTop = UsePercentInTop;
            if (InToClause != null) select.InToClause = (IElement)InToClause.Clone();
            Databases.Translation.Helpers.CopySelectOptions(this, select);
            if (this.SructedTableName != null)
            {
                select.SructedTableName = (IElement)((ICloneable)this.SructedTableName).Clone();
            }
            if ((Type != null) && (Type != ""))
            {
                select.Type = Type;
            }
            if ((WhereClause != null) && (WhereClause.Validation.Valid))
            {
                select.WhereClause = (IElement)((ICloneable)WhereClause).Clone();
            }
            // Assigned after SelectAll; a non-null collection leaves the copied SelectAll
            // untouched.
            select.Columns = this.ColumnsClone();
            select.GroupBy = this.GroupByClone();
            select.OrderBy = this.OrderByClone();
            if (Having != null)
            {
                select.Having = (IElement)((ICloneable)Having).Clone();
            }
            return select;
        }

        /// <summary>
        /// Unlike Clone, this copies References and keeps the WHERE clause whatever its validity,
        /// and every child goes through its own ReferencesClone with the same list and index. The
        /// new Select is added to referencesList last, after any copies its children added, and
        /// only when index holds this instance.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            Select select = new Select(Name);
            select.TypesExplorer = TypesExplorer;
            select.Distinct = Distinct;
            select.SelectAll = SelectAll;
            select.AscendingOrder = AscendingOrder;
            select.Top = Top;
            select.UseTop = UseTop;
            select.Tag = Tag;
            // UseTop was assigned just above, as in Clone, so this setter does not throw.
            select.UsePercentInTop = UsePercentInTop;
            if (InToClause != null) select.InToClause = InToClause.ReferencesClone(referencesList, index);
            Databases.Translation.Helpers.CopySelectOptions(this, select);
            for (int j = 0; j < References.Count; j++)
            {
                select.References.Add(((IElement)this.References[j]).ReferencesClone(referencesList, index));
            }
            if (SructedTableName != null)
            {
                select.SructedTableName = (IElement)SructedTableName.ReferencesClone(referencesList, index);
            }
            if ((Type != null) && (Type != ""))
            {
                select.Type = Type;
            }
            if (WhereClause != null)
            {
                select.WhereClause = (IElement)WhereClause.ReferencesClone(referencesList, index);
            }

            //columns sepration
            IElement element;
            for (int i = 0; i < this.Columns.Count; i++)
            {
                element = null;
                if (this.Columns[i] is CalculatedColumn)
                {
                    // CalculatedColumn items use CalculatedColumn.ReferencesClone, which also
                    // copies their Value through ReferencesClone.
                    element = (IElement)((ICalculatedColumn)this.Columns[i]).ReferencesClone(referencesList, index);
                }
                else
                {
                    element = (IElement)this.Columns[i].ReferencesClone(referencesList, index);
                }
                // As in ColumnsClone, a null Name on the original is not copied over, whereas the
                // GROUP BY and ORDER BY loops below copy Name unconditionally.
                if (this.Columns[i].Name != null)
                {
                    element.Name = this.Columns[i].Name;
                }
                element.Type = this.Columns[i].Type;
                element.UniqueName = this.Columns[i].UniqueName;
                select.Columns.Add(element);
            }

            //group by separtion
            for (int i = 0; i < this.GroupBy.Count; i++)
            {
                element = null;
                if (this.GroupBy[i] is CalculatedColumn)
                {
                    element = (IElement)((ICalculatedColumn)this.GroupBy[i]).ReferencesClone(referencesList, index);
                }
                else
                {
                    element = (IElement)this.GroupBy[i].ReferencesClone(referencesList, index);
                }
                element.Name = this.GroupBy[i].Name;
                element.Type = this.GroupBy[i].Type;
                element.UniqueName = this.GroupBy[i].UniqueName;
                select.GroupBy.Add(element);
            }

            //order by separation
            for (int i = 0; i < this.OrderBy.Count; i++)
            {
                element = null;
                if (this.OrderBy[i] is CalculatedColumn)
                {
                    element = (((ICalculatedColumn)this.OrderBy[i]).ReferencesClone(referencesList, index));
                }
                else
                {
                    element = (IElement)this.OrderBy[i].ReferencesClone(referencesList, index);
                }
                element.Name = this.OrderBy[i].Name;
                element.Type = this.OrderBy[i].Type;
                element.UniqueName = this.OrderBy[i].UniqueName;
                select.OrderBy.Add(element);
            }

            if (Having != null)
            {
                select.Having = Having.ReferencesClone(referencesList, index);
            }

            if (index.Contains(this))
            {
                referencesList.Add(select);
            }

            return select;
        }

        public String Serialize()
        {
            return null;
        }

        void ISerialize.Serialize(System.IO.StreamWriter writer)
        {
        }
    }
}
