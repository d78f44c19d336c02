/*
 * Models a SELECT statement as a tree of elements and renders it as Access SQL text. Flags and
 * element slots (table, where, having, into, columns, group by, order by) are set through
 * properties. StringValue then appends the clauses in fixed SQL order, skipping most clauses whose
 * element is null or reports itself invalid. Clone produces an independent copy, while
 * ReferencesClone copies each child through ReferencesClone and records clones of elements found
 * in the index table. ColumnBuilder renders the list-style clauses recursively.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Access2007.Translation {
    public class Select : Prism.Runtime.UAS.AbstractLanguage.Element,Prism.Libraries.QuestionComposition.Databases.Translation.Common.ISelect {
        /// <summary>
        /// Starts with empty columns, group-by and order-by, SelectAll false and no table. The new
        /// statement is invalid until columns or SelectAll are set, and a table is set or
        /// NoFromClause is turned on.
        /// </summary>
        internal Select(String name) {
            this.distinct = false;
            this.ascending = false;
            this.usePercentInTop = false;
            this.useWithCube = false;
            this.whereClause = null;
            columns = new ElementCollection();
            orderBy = new ElementCollection();
            this.groupBy = new ElementCollection();
            this.Type = "Select";
            this.Name = name;
            this.OrderByDirections = new List<Databases.Translation.OrderByDirection>();
        }

        public List<Databases.Translation.OrderByDirection> OrderByDirections { get; set; }

        public long Offset {
            get {
                return this.offset;
            }
            set {
                this.offset = value;
            }
        }

        public bool UseOffset {
            get {
                return this.useOffset;
            }
            set {
                this.useOffset = value;
            }
        }

        public bool AscendingOrder {
            get {
                return ascending;
            }
            set {
                ascending = value;
            }
        }

        public bool Distinct {
            get {
                return distinct;
            }
            set {
                distinct = value;
            }
        }

        public bool UseTop {
            get {
                return useTop;
            }
            set {
                useTop = value;
            }
        }

        public bool UseInTo {
            get {
                return useInto;
            }
            set {
                useInto = value;
            }
        }

        public bool UseWithCube {
            get {
                return useWithCube;
            }
            set {
                useWithCube = value;
            }
        }

        public bool NoFromClause {
            get {
                return noFromClause;
            }
            set {
                noFromClause = value;
            }
        }

        public bool UsePercentInTop {
            get {
                return usePercentInTop;
            }
            set {
                // Setting true while UseTop is false throws ArgumentException; setting false is
                // always allowed. Anything that copies a Select must therefore assign UseTop
                // first.
                if (!UseTop)
                    if (value) {
                        throw new ArgumentException("Cant use Percent if not using Top");
                    }
                usePercentInTop = value;
            }
        }

        public bool SelectAll {
            get {
                // Non-empty Columns override the flag: the getter resets selectAll to false, so a
                // Select with columns never renders "*", even if SelectAll was set true earlier.
                if (Columns != null && Columns.Count > 0) {
                    selectAll = false;
                }
                return selectAll;
            }
            set {
                selectAll = value;
            }
        }

        public IElement WhereClause {
            get {
                return whereClause;
            }
            set {
                whereClause = value;
            }
        }

        public IElement SructedTableName {
            get {
                return structedTableName;
            }
            set {
                structedTableName = value;
            }
        }

        public IElement InToClause {
            get {
                return inToClause;
            }
            set {
                inToClause = value;
            }
        }

        public IElement Having {
            get {
                return having;
            }
            set {
                having = value;
            }
        }

        /// <summary>
        /// Assigning null turns on SelectAll; the SelectAll getter allows a null Columns.
        /// </summary>
        public ElementCollection Columns {
            get {
                return columns;
            }
            set {
                if (value == null) {
                    this.SelectAll = true;
                    value = new ElementCollection();
                }
                columns = value;
            }
        }

        public ElementCollection OrderBy {
            get {
                return this.orderBy;
            }
            set {
                this.orderBy = value;
            }
        }

        public ElementCollection GroupBy {
            get {
                return this.groupBy;
            }
            set {
                this.groupBy = value;
            }
        }

        public long Top {
            get {
                return top;
            }
            set {
                top = value;
            }
        }

        // Validation for Select statements
        public override ElementValidation Validation {
            // Invalid when there are no columns and SelectAll is false, or when a FROM is expected
            // (NoFromClause false) but SructedTableName is null. For example, SelectAll true,
            // NoFromClause false and no table gives Valid false. The inherited validation object
            // is updated in place on each read.
            get {
                if ((!SelectAll && Columns.Count == 0) || (!NoFromClause && SructedTableName == null)) { //If the columns are empty or the structed Table is null
                    validation.Valid = false;
                }
                else {
                    validation.Valid = true;
                }

                return validation;
            }
            set {
                base.Validation = value;
            }
        }

        /// <summary>
        /// Clauses are appended in SQL order: SELECT, DISTINCT, TOP, columns, INTO, FROM, WHERE,
        /// GROUP BY, WITH CUBE, HAVING, ORDER BY. For example, Distinct with valid columns a,b and
        /// table t renders "SELECT DISTINCT a, b FROM t".
        /// </summary>
        public override string StringValue() {
            int refs = References.Count;
            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            sb.Append("SELECT ");
            if (Distinct) {
                sb.Append("DISTINCT ");
            }
            if (UseTop) {
                sb.Append("TOP " + Top.ToString() + " ");
            }
            // PERCENT only ever follows TOP; for example, Top 10 gives "TOP 10  PERCENT " with a
            // doubled space.
            if (UseTop && usePercentInTop) {
                sb.Append(" PERCENT ");
            }
            if (SelectAll) {
                sb.Append("* ");
            }
            else if (Columns.Count > 0) {
                // The column list is joined by ColumnBuilder with no suffix after each column.
                ColumnBuilder(sb, Columns, "", 0);
            }
            else {
                // With neither SelectAll nor columns, the placeholder NO_COLUMNS is written;
                // Validation reports this same state as invalid.
                sb.Append("NO_COLUMNS");
            }

            //If we are using select...Into then we add the Into clause 
            if (this.useInto && this.InToClause != null) {
                // INTO needs both UseInTo and a non-null InToClause; the clause element is
                // rendered without a validity check.
                sb.Append(" INTO " + this.InToClause.StringValue());
            }

            //If we have a table to take from
            if (this.structedTableName != null && this.structedTableName.Validation.Valid) {
                // FROM is written only when the table element exists and is valid; NoFromClause
                // itself does not affect rendering.
                sb.Append(" FROM ");
                sb.Append(structedTableName.StringValue());
            }

            // An invalid WHERE element is dropped instead of rendered; HAVING below follows the
            // same rule.
            if (WhereClause != null && WhereClause.Validation.Valid) {
                sb.Append(" WHERE ");
                sb.Append(WhereClause.StringValue());
            }


            // GROUP BY and WITH CUBE are independent, so WITH CUBE is written even when there are
            // no GROUP BY columns.
            if (GroupBy.Count > 0) {
                sb.Append(" GROUP BY ");
                ColumnBuilder(sb, GroupBy, "", 0);
            }

            if (this.UseWithCube) {
                sb.Append(" WITH CUBE ");
            }

            if (Having != null && Having.Validation.Valid) {
                sb.Append(" HAVING ");
                sb.Append(Having.StringValue());
            }

            // One direction applies to every ORDER BY column, chosen by AscendingOrder. For
            // example, columns a,b with AscendingOrder false give "ORDER BY a DESC, b DESC".
            if (OrderBy.Count > 0) {
                sb.Append(" ORDER BY ");
                StringBuilder orderBySb = new StringBuilder();

                if (this.AscendingOrder) {
                    ColumnBuilder(orderBySb, OrderBy, " ASC", 0);
                }
                else {
                    ColumnBuilder(orderBySb, OrderBy, " DESC", 0);
                }

                sb.Append(orderBySb.ToString());
            }

            return sb.ToString();
        }

        /// <summary>
        /// A CalculatedColumn is copied through its own Clone, which deep-copies its Value
        /// expression. Afterwards Name (when not null), Type and UniqueName are copied from the
        /// source, so each copy keeps the original identity fields.
        /// </summary>
        public ElementCollection ColumnsClone() {
            // Get DB Factory
            Access2007ElementFactory factory = Access2007ElementFactory.getSqlServerElementFactory();
            ElementCollection columnsCollection = new ElementCollection();
            for (int i = 0; i < Columns.Count; i++) {
                IElement columnClone = null;
                if (Columns[i] is CalculatedColumn) {
                    columnClone = (ICalculatedColumn)((CalculatedColumn)Columns[i]).Clone();
                }
                else {
                    columnClone = (IElement)((IElement)Columns[i]).Clone();
                }

                if (Columns[i].Name != null) {
                    columnClone.Name = Columns[i].Name;
                }

                columnClone.Type = Columns[i].Type;
                columnClone.UniqueName = Columns[i].UniqueName;
                columnsCollection.Add(columnClone);
            }
            return columnsCollection;
        }
        public ElementCollection GroupByClone() {
            ElementCollection groupByCollection = new ElementCollection();
            for (int i = 0; i < GroupBy.Count; i++) {
                IElement groupClone = null;
                if (GroupBy[i] is CalculatedColumn) {
                    // Unlike ColumnsClone, a calculated column here gets a new instance that
                    // shares the source's Value element, so editing that expression changes both
                    // statements.
                    groupClone = new CalculatedColumn(((CalculatedColumn)GroupBy[i]).Value, ((CalculatedColumn)GroupBy[i]).Name);
                    groupClone.TypesExplorer = GroupBy[i].TypesExplorer;
                    groupClone.UniqueName = ((CalculatedColumn)GroupBy[i]).UniqueName;
                    groupClone.Type = ((CalculatedColumn)GroupBy[i]).Type;
                    ((CalculatedColumn)groupClone).UseDeclaration = ((CalculatedColumn)GroupBy[i]).UseDeclaration;
                }
                else {
                    groupClone = (IElement)((IElement)GroupBy[i]).Clone();
                }
                groupClone.Name = GroupBy[i].Name;
                groupClone.Type = GroupBy[i].Type;
                groupClone.UniqueName = GroupBy[i].UniqueName;
                groupByCollection.Add(groupClone);
            }
            return groupByCollection;
        }
        public ElementCollection OrderByClone() {
            ElementCollection orderByCollection = new ElementCollection();
            for (int i = 0; i < OrderBy.Count; i++) {
                IElement orderByClone = null;
                if (OrderBy[i] is CalculatedColumn) {
                    // As in GroupByClone, calculated order-by columns share their Value with the
                    // source.
                    orderByClone = new CalculatedColumn(((CalculatedColumn)OrderBy[i]).Value, ((CalculatedColumn)OrderBy[i]).Name);
                    orderByClone.TypesExplorer = OrderBy[i].TypesExplorer;
                    orderByClone.UniqueName = ((CalculatedColumn)OrderBy[i]).UniqueName;
                    orderByClone.Type = ((CalculatedColumn)OrderBy[i]).Type;
                    ((CalculatedColumn)orderByClone).UseDeclaration = ((CalculatedColumn)OrderBy[i]).UseDeclaration;
                }
                else {
                    orderByClone = (IElement)((IElement)OrderBy[i]).Clone();
                }
                orderByClone.Name = OrderBy[i].Name;
                orderByClone.Type = OrderBy[i].Type;
                orderByClone.UniqueName = OrderBy[i].UniqueName;
                orderByCollection.Add(orderByClone);
            }
            return orderByCollection;
        }

        /// <summary>
        /// Recursive join from index to the end; each valid column is written, and the suffix plus
        /// ", " is written when the next column is valid and a column up to this one is valid.
        /// Example: columns a,b with " ASC" gives "a ASC, b ASC". An empty collection throws, so
        /// callers check Count first. Recursion depth
        /// equals the column count.
        /// </summary>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, String columnSuffix, int index) {

            // Base case at the last index; no comma can follow it.
            if (columns.Count - index == 1) {
                if (columns[index].Validation.Valid) {
                    sb.Append(columns[index].StringValue() + columnSuffix);
                }
                return sb;
            }

            // An invalid column is skipped, but recursion continues, so later valid columns still
            // appear.
            if (columns[index].Validation.Valid) {
                sb.Append(columns[index].StringValue() + columnSuffix);
            }
            //Check if the next column is valid to append a comma
            if (Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid) {
                sb.Append(", ");
            }

            // The return value is ignored because every level appends to the same StringBuilder.
            ColumnBuilder(sb, columns, columnSuffix, index + 1);

            return sb;
        }

        public override object Clone() {
            Select select = new Select(this.Name);

            select.TypesExplorer = this.TypesExplorer;
            select.Distinct = this.Distinct;
            // This reads the SelectAll getter, so a source that has columns passes false.
            select.SelectAll = this.SelectAll;
            select.AscendingOrder = this.AscendingOrder;
            select.Top = this.Top;
            // UseTop must be assigned before UsePercentInTop, or the setter throws when the source
            // uses PERCENT.
            select.UseTop = this.UseTop;
            select.Tag = this.Tag;
            select.UsePercentInTop = this.UsePercentInTop;

            if (SructedTableName != null) {
                select.SructedTableName = (IElement)SructedTableName.Clone();
            }

            if (InToClause != null) {
                select.InToClause = (IElement)InToClause.Clone();
            }
            Databases.Translation.Helpers.CopySelectOptions(this, select);

            if (this.Type != null && this.Type.Equals("") == false) {
                select.Type = this.Type;
            }

            // Only a valid WHERE is carried over, leaving the copy's WhereClause null otherwise,
            // while Having is cloned whenever it is present.
            if (WhereClause != null && WhereClause.Validation.Valid) {
                select.WhereClause = (IElement)WhereClause.Clone();
            }

            // The cloned collection is never null, so the Columns setter leaves the copy's
            // SelectAll as assigned above.
            select.Columns = this.ColumnsClone();
            select.GroupBy = this.GroupByClone();
            select.OrderBy = this.OrderByClone();

            if (Having != null) {
                select.Having = (IElement)this.Having.Clone();
            }

            return select;
        }

        /// <summary>
        /// Works like Clone, but each child is copied with ReferencesClone against the shared
        /// referencesList and index, and the References list is copied too. WHERE is copied even
        /// when invalid.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index) {
            Select select = new Select(Name);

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

            for (int i = 0; i < this.References.Count; i++) {
                select.References.Add(((IElement)References[i]).ReferencesClone(referencesList, index));
            }

            if (SructedTableName != null) {
                select.SructedTableName = SructedTableName.ReferencesClone(referencesList, index);
            }
            if (Type != null && Type.Equals("") == false) {
                select.Type = Type;
            }
            if (WhereClause != null) {
                select.WhereClause = WhereClause.ReferencesClone(referencesList, index);
            }

            // The new Select's Columns, GroupBy and OrderBy start empty from its constructor, so
            // the clones added below are the only entries.
            for (int i = 0; i < Columns.Count; i++) {
                IElement columnClone = null;
                if (Columns[i] is CalculatedColumn) {
                    columnClone = (ICalculatedColumn)Columns[i].ReferencesClone(referencesList, index);
                }
                else {
                    columnClone = Columns[i].ReferencesClone(referencesList, index);
                }

                if (Columns[i].Name != null) {
                    columnClone.Name = Columns[i].Name;
                }

                columnClone.Type = Columns[i].Type;
                columnClone.UniqueName = Columns[i].UniqueName;
                select.Columns.Add(columnClone);
            }

            for (int i = 0; i < GroupBy.Count; i++) {
                IElement groupClone = null;
                if (GroupBy[i] is CalculatedColumn) {
                    groupClone = (ICalculatedColumn)GroupBy[i].ReferencesClone(referencesList, index);
                }
                else {
                    groupClone = GroupBy[i].ReferencesClone(referencesList, index);
                }

                groupClone.Name = GroupBy[i].Name;
                groupClone.Type = GroupBy[i].Type;
                groupClone.UniqueName = GroupBy[i].UniqueName;
                select.GroupBy.Add(groupClone);
            }

            for (int i = 0; i < OrderBy.Count; i++) {
                IElement orderByClone = null;
                if (OrderBy[i] is CalculatedColumn) {
                    orderByClone = ((ICalculatedColumn)OrderBy[i]).ReferencesClone(referencesList, index);
                }
                else {
                    orderByClone = OrderBy[i].ReferencesClone(referencesList, index);
                }

                orderByClone.Name = OrderBy[i].Name;
                orderByClone.Type = OrderBy[i].Type;
                orderByClone.UniqueName = OrderBy[i].UniqueName;

                select.OrderBy.Add(orderByClone);
            }
            if (Having != null) {
                select.Having = this.Having.ReferencesClone(referencesList, index);
            }

            // Registered only after all children, so any child clones added to referencesList
            // appear before this Select's clone.
            if (index.Contains(this)) {
                referencesList.Add(select);
            }
            return select;
        }

        public string Serialize() {
            return null;

        }
        void ISerialize.Serialize(StreamWriter writer)
        {
        }

        private bool distinct;
        private bool selectAll;
        private bool useTop;
        private bool usePercentInTop;
        private bool ascending;
        private bool useInto;
        /// <summary>
        /// Row count for TOP, or a percentage when usePercentInTop is set; rendered only when
        /// useTop is true.
        /// </summary>
        private long top;
        private long offset;
        private bool useOffset;
        private IElement whereClause;
        private ElementCollection columns;
        private ElementCollection orderBy;
        private ElementCollection groupBy;
        /// <summary>
        /// Source of the FROM clause, exposed as SructedTableName; Validation requires it unless
        /// noFromClause is set.
        /// </summary>
        private IElement structedTableName;
        private IElement inToClause;
        private IElement having;
        private bool useWithCube;
        private bool noFromClause;
    }
}
