/*
 * Models one MySQL SELECT statement as an element tree and renders it to text. StringValue reads
 * the flags and child elements set through the properties. It emits the clauses in a fixed order
 * and skips any child whose Validation is not valid; the private recursive ColumnBuilder joins the
 * column, GROUP BY and ORDER BY lists. Clone builds an independent copy through ICloneable on each
 * child, while ReferencesClone copies through the children's own ReferencesClone and records the
 * clone in a shared list when this instance is a key of the given index. UsePercentInTop can only
 * be switched on after UseTop, so both copy methods set UseTop first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL.Translation
{
    public class Select : Element, ISelect
    {
        private bool distinct;
        private bool selectAll;
        private bool useTop;
        private bool usePercentInTop;
        private bool ascending;
        private bool useInto;
        /// <summary>
        /// Row count rendered as LIMIT when useTop is set; it is read through Convert.ToInt32, so a
        /// value outside the Int32 range throws OverflowException during rendering.
        /// </summary>
        private long top;
        private long offset;
        private bool useOffset;
        private IElement whereClause;
        private ElementCollection columns;
        private ElementCollection orderBy;
        private ElementCollection groupBy;
        /// <summary>
        /// Source rendered after FROM; Validation treats it as missing unless NoFromClause is set.
        /// </summary>
        private IElement structedTableName;
        private IElement inToClause;
        private IElement having;
        private bool useWithCube;
        private bool noFromClause;

        internal Select(string name)
        {
            this.distinct = false;
            this.ascending = false;
            this.usePercentInTop = false;
            this.useWithCube = false;

            whereClause = null;
            columns = new ElementCollection();
            orderBy = new ElementCollection();
            groupBy = new ElementCollection();

            Type = "Select";
            Name = name;
            // -1 marks "no offset"; StringValue emits Offset only when UseOffset is set.
            offset = -1;
            // StringValue does not read this list; the ORDER BY direction there comes from
            // AscendingOrder alone.
            OrderByDirections = new List<OrderByDirection>();
        }

        public List<OrderByDirection> OrderByDirections
        {
            get;
            set;
        }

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

        public bool NoFromClause
        {
            get { return noFromClause; }
            set { noFromClause = value; }
        }

        public bool UsePercentInTop
        {
            get { return usePercentInTop; }
            set
            {
                // Switching Percent on requires UseTop to be true already; switching it off always
                // succeeds. Turning UseTop off later leaves this flag set, but StringValue checks
                // both flags, so no PERCENT is emitted then.
                if (!UseTop)
                {
                    if (value)
                        throw new ArgumentException("Cant use Percent if not using Top");
                }
                usePercentInTop = value;
            }
        }

        public bool SelectAll
        {
            get
            {
                // Any column overrides the flag, and the getter writes false back to the field, so
                // emptying Columns later does not bring select-all back. Example: SelectAll set to
                // true, then one column added, reads false from then on.
                if (Columns.Count > 0)
                {
                    selectAll = false;
                }
                return selectAll;
            }
            set { selectAll = value; }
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

        public ElementCollection Columns
        {
            get { return columns; }
            set
            {
                // A null collection means "all columns" and is stored as an empty collection, so
                // the SelectAll getter can still read Columns.Count.
                if (value == null)
                    SelectAll = true;
                columns = value ?? new ElementCollection();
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
                // Invalid when there is neither a column list nor select-all, or when a FROM is
                // required (NoFromClause false) but no table is set. Example: SelectAll false, no
                // columns and a table set gives Valid false. The shared validation object is
                // updated each time this is read.
                if (((!SelectAll && Columns.Count == 0) || (!NoFromClause && SructedTableName == null)))
                {
                    validation.Valid = false;
                }
                else
                {
                    validation.Valid = true;
                }
                return validation;
            }
            set { base.Validation = value; }
        }

        public override string StringValue()
        {
            StringBuilder result = new StringBuilder();

            int refCount = References.Count;

            result.Append("SELECT ");

            if (Distinct)
                result.Append("DISTINCT ");

            // Only the keyword is written here; Top itself is rendered near the end as LIMIT.
            if (UseTop && usePercentInTop)
            {
                result.Append(" PERCENT ");
            }

            // Select-all takes precedence over the column list; the NO_COLUMNS marker appears only
            // when neither applies, the same case Validation reports as invalid.
            if (SelectAll)
                result.Append("* ");
            else if ((Columns.Count) == 0)
                result.Append("NO_COLUMNS");
            else
                ColumnBuilder(result, Columns, "", 0);

            // INTO needs both the flag and a clause; either one alone emits nothing.
            if (useInto && InToClause != null)
                result.Append(" INTO " + InToClause.StringValue());

            // The table is emitted only if it validates itself; NoFromClause is not consulted
            // here, so a select with no table simply gets no FROM.
            if (structedTableName != null && structedTableName.Validation.Valid )
            {
                result.Append(" FROM ");
                result.Append(structedTableName.StringValue());
            }

            if ((WhereClause != null) && (WhereClause.Validation.Valid))
            {
                result.Append(" WHERE ");
                result.Append(WhereClause.StringValue());
            }

            // ColumnBuilder needs at least one item, which is why each of its calls here sits
            // behind a count check.
            if (GroupBy.Count > 0)
            {
                result.Append(" GROUP BY ");
                ColumnBuilder(result, GroupBy, "", 0);
            }

            // Depends only on the flag, so WITH CUBE can appear even when GroupBy is empty.
            if (UseWithCube)
            {
                result.Append(" WITH CUBE ");
            }

            if ((Having != null) && (Having.Validation.Valid))
            {
                result.Append(" HAVING ");
                result.Append(Having.StringValue());
            }

            // One suffix, chosen by AscendingOrder, is applied to every item; with a and b in
            // descending order this gives "a DESC, b  DESC", the last item carrying the extra
            // space ColumnBuilder puts before its suffix.
            if (OrderBy.Count > 0)
            {
                result.Append(" ORDER BY ");

                var sb = new StringBuilder();

                if (AscendingOrder)
                {
                    ColumnBuilder(sb, OrderBy, " ASC", 0);
                }
                else
                {
                    ColumnBuilder(sb, OrderBy, " DESC", 0);
                }

                result.Append(sb.ToString());
            }

            if (UseTop)
            {
                // Example: UseTop true and Top 10 append " LIMIT 10" after any ORDER BY and before
                // any OFFSET.
                result.Append(" LIMIT " + Convert.ToInt32(Top));
            }

            if (UseOffset)
            {
                result.Append(" OFFSET " + Offset);
            }

            return (result.ToString());
        }

        /// <summary>
        /// Copies each column through ICloneable.Clone, so every column must implement ICloneable
        /// or the cast throws InvalidCastException. Type and UniqueName are then set again from the
        /// source; Name is set only when the source Name is not null, otherwise the clone keeps its
        /// own.
        /// </summary>
        public ElementCollection ColumnsClone()
        {
            var elementFactory = MySQLElementFactory.getSqlServerElementFactory();
            ElementCollection columnsClone = new ElementCollection();
            for (int i = 0; i < Columns.Count; i++)
            {
                IElement element = null;
                if (Columns[i] is CalculatedColumn)
                {
                    element = (ICalculatedColumn)((ICloneable)Columns[i]).Clone();
                }
                else
                {
                    element = (IElement)((ICloneable)Columns[i]).Clone();
                }
                if (Columns[i].Name != null)
                {
                    element.Name = Columns[i].Name;
                }
                element.Type = Columns[i].Type;
                element.UniqueName = Columns[i].UniqueName;

                columnsClone.Add(element);
            }

            return columnsClone;
        }

        /// <summary>
        /// Calculated columns are rebuilt with the CalculatedColumn constructor from Value and
        /// Name, then TypesExplorer, UniqueName, Type and UseDeclaration are copied onto them;
        /// other elements go through ICloneable.Clone. Unlike ColumnsClone, Name is copied even
        /// when it is null.
        /// </summary>
        public ElementCollection GroupByClone()
        {
            ElementCollection groupByElement = new ElementCollection();
            for (int i = 0; i < GroupBy.Count; i++)
            {

                #region Cloning each argument

                IElement element = null;

                if (GroupBy[i] is CalculatedColumn)
                {
                    element = new CalculatedColumn(
                        ((CalculatedColumn)GroupBy[i]).Value,
                        ((CalculatedColumn)GroupBy[i]).Name);
                    element.TypesExplorer = GroupBy[i].TypesExplorer;
                    element.UniqueName = ((CalculatedColumn)GroupBy[i]).UniqueName;
                    element.Type = ((CalculatedColumn)GroupBy[i]).Type;
                    ((CalculatedColumn)element).UseDeclaration = ((CalculatedColumn)GroupBy[i]).UseDeclaration;
                }
                else
                {
                    element = (IElement)((ICloneable)GroupBy[i]).Clone();
                }


                element.Name = GroupBy[i].Name;
                element.Type = GroupBy[i].Type;
                element.UniqueName = GroupBy[i].UniqueName;
                #endregion

                groupByElement.Add(element);
            }


            return groupByElement;
        }

        /// <summary>
        /// Same copying rules as GroupByClone, applied to the ORDER BY list; Name is copied even
        /// when it is null.
        /// </summary>
        public ElementCollection OrderByClone()
        {
            ElementCollection orderByClone = new ElementCollection();
            for (int i = 0; i < OrderBy.Count; i++)
            {
                #region Cloning each argument
                IElement element = null;

                if (OrderBy[i] is CalculatedColumn)
                {
                    element = new CalculatedColumn(
                        ((CalculatedColumn)OrderBy[i]).Value,
                        ((CalculatedColumn)OrderBy[i]).Name);
                    element.TypesExplorer = OrderBy[i].TypesExplorer;
                    element.UniqueName = ((CalculatedColumn)OrderBy[i]).UniqueName;
                    element.Type = ((CalculatedColumn)OrderBy[i]).Type;
                    ((CalculatedColumn)element).UseDeclaration = ((CalculatedColumn)OrderBy[i]).UseDeclaration;
                }
                else
                {
                    element = (IElement)((ICloneable)OrderBy[i]).Clone();
                }
                element.Name = OrderBy[i].Name;
                element.Type = OrderBy[i].Type;
                element.UniqueName = OrderBy[i].UniqueName;

                #endregion


                orderByClone.Add(element);

            }

            return orderByClone;
        }

        /// <summary>
        /// Walks columns recursively from index to the end, one call level per item, appending each
        /// valid item's text plus columnSuffix and returning the same builder. Invalid items are
        /// left out. Precondition: index must be below Count, because an empty collection would be
        /// indexed past its end; callers check Count first.
        /// </summary>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix, int index)
        {
            // Example with a and b both valid and an empty suffix: index 0 appends "a", then ", ",
            // then index 1 is the last item and appends "b " with its extra space.
            if ((columns.Count - index) == 1)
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
                    sb.Append(columns[index].StringValue() + columnSuffix);
                }
                // The separator needs a valid column up to this one and a valid next column.
                if (Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid)
                {
                    sb.Append(", ");
                }
                ColumnBuilder(sb, columns, columnSuffix, index + 1);
            }
            return sb;
        }

        #region ICloneable Members

        /// <summary>
        /// Builds an independent copy: nested clauses are cloned rather than shared, and References
        /// are not copied. UseTop is assigned before UsePercentInTop because that setter throws
        /// while Top is off. SelectAll comes from the getter, so it is already false whenever
        /// columns exist.
        /// </summary>
        public override object Clone()
        {
            Select select = new Select(Name);
            select.TypesExplorer = base.TypesExplorer;
            select.Distinct = Distinct;
            select.SelectAll = SelectAll;
            select.AscendingOrder = AscendingOrder;
            select.Top = Top;
            select.UseTop = this.UseTop;
            select.Tag = this.Tag;
            select.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) select.InToClause = (IElement)this.InToClause.Clone();
            Databases.Translation.Helpers.CopySelectOptions(this, select);

            if (SructedTableName != null)
            {
                select.SructedTableName = (IElement)((ICloneable)SructedTableName).Clone();
            }
            if ((Type != null) && (Type != ""))
            {
                select.Type = Type;
            }
            // The WHERE clause is carried over only when it validates; an invalid one is left out
            // of the copy.
            if (WhereClause != null && WhereClause.Validation.Valid)
            {
                select.WhereClause = (IElement)((ICloneable)WhereClause).Clone();
            }
            // These assignments replace the empty collections made by the constructor;
            // ColumnsClone never returns null, so the Columns setter's null path does not run
            // here.
            select.Columns = ColumnsClone();
            select.GroupBy = GroupByClone();
            select.OrderBy = OrderByClone();

            if (Having != null)
            {
                select.Having = (IElement)((ICloneable)Having).Clone();
            }
            return select;
        }

        #endregion ICloneable Members

        #region DataStructures Members

        /// <summary>
        /// Copies the whole tree through each child's ReferencesClone with the same list and index,
        /// so the children can register their own clones as well. Unlike Clone, it also copies
        /// References and takes the WHERE clause whether or not it validates. Columns, GroupBy and
        /// OrderBy are filled by Add onto the clone's empty collections.
        /// </summary>
        public override IElement ReferencesClone(System.Collections.ArrayList referencesList, System.Collections.Hashtable index)
        {
            Select clone1 = new Select(Name);

            clone1.TypesExplorer = base.TypesExplorer;
            clone1.Distinct = Distinct;
            clone1.SelectAll = SelectAll;
            clone1.AscendingOrder = AscendingOrder;
            clone1.Top = Top;
            // Set before UsePercentInTop for the same reason as in Clone.
            clone1.UseTop = this.UseTop;
            clone1.Tag = this.Tag;
            clone1.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) clone1.InToClause = this.InToClause.ReferencesClone(referencesList, index);
            Databases.Translation.Helpers.CopySelectOptions(this, clone1);

            for (int i = 0; i < References.Count; i++)
            {
                clone1.References.Add(((IElement)References[i]).ReferencesClone(referencesList, index));
            }

            if (SructedTableName != null)
            {
                clone1.SructedTableName = SructedTableName.ReferencesClone(referencesList, index);
            }
            if ((Type != null) && (Type != ""))
            {
                clone1.Type = Type;
            }
            if (WhereClause != null)
            {
                clone1.WhereClause = WhereClause.ReferencesClone(referencesList, index);
            }

            for (int i = 0; i < Columns.Count; i++)
            {
                IElement element = null;

                if (Columns[i] is CalculatedColumn)
                {
                    element = (ICalculatedColumn)Columns[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    element = Columns[i].ReferencesClone(referencesList, index);
                }

                if (Columns[i].Name != null)
                {
                    element.Name = Columns[i].Name;
                }
                element.Type = Columns[i].Type;
                element.UniqueName = Columns[i].UniqueName;

                clone1.Columns.Add(element);
            }
            for (int i = 0; i < GroupBy.Count; i++)
            {
                IElement element = null;

                if (GroupBy[i] is CalculatedColumn)
                {
                    element = (ICalculatedColumn)GroupBy[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    element = GroupBy[i].ReferencesClone(referencesList, index);
                }
                element.Name = GroupBy[i].Name;
                element.Type = GroupBy[i].Type;
                element.UniqueName = GroupBy[i].UniqueName;

                clone1.GroupBy.Add(element);
            }
            for (int i = 0; i < OrderBy.Count; i++)
            {
                IElement element = null;

                if (OrderBy[i] is CalculatedColumn)
                {
                    element = ((ICalculatedColumn)OrderBy[i]).ReferencesClone(referencesList, index);
                }
                else
                {
                    element = OrderBy[i].ReferencesClone(referencesList, index);
                }
                element.Name = OrderBy[i].Name;
                element.Type = OrderBy[i].Type;
                element.UniqueName = OrderBy[i].UniqueName;

                clone1.OrderBy.Add(element);

            }

            if (Having != null)
            {
                clone1.Having = Having.ReferencesClone(referencesList, index);
            }

            // index is looked up by key: when this select is in it, the clone is appended to
            // referencesList after any entries the children added above.
            if (index.Contains(this))
            {
                referencesList.Add(clone1);
            }

            return clone1;
        }

        #endregion DataStructures Members

        #region ISerialize Members

        public string Serialize()
        {
            return null;
        }

        void ISerialize.Serialize(System.IO.StreamWriter writer)
        {
        }

        #endregion ISerialize Members
    }
}
