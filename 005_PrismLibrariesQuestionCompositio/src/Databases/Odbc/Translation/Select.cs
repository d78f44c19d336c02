/*
 * Models one SQL SELECT statement as a tree of elements and renders it to text. Callers set flags
 * and child elements through the properties. StringValue then walks them in clause order:
 * DISTINCT, TOP, columns, INTO, FROM, WHERE, GROUP BY, WITH CUBE, HAVING and ORDER BY. A child
 * element is written only when it is non-null and its own Validation reports valid. The private
 * ColumnBuilder joins the column, GROUP BY and ORDER BY lists. Clone and ReferencesClone build a
 * new Select. ReferencesClone also passes the same referencesList and index down to every child,
 * so the whole tree shares one record of copied referenced elements.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using Prism.Runtime.UAS.AbstractLanguage;

using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Odbc.Translation
{
    /// <summary>
    /// SQL SELECT statement element.
    /// </summary>
    public class Select : Element, ISelect
    {
        /// <summary>
        /// The constructor sets this to an empty list, so it is non-null unless a caller assigns
        /// null.
        /// </summary>
        private List<OrderByDirection> orderByDirections;

        public List<OrderByDirection> OrderByDirections
        {
            get { return orderByDirections; }
            set { orderByDirections = value; }
        }

        private bool distinct;
        private bool selectAll;
        private bool useTop;
        private bool usePercentInTop;
        /// <summary>
        /// Defaults to false, so an ORDER BY list is written with DESC after every column unless
        /// AscendingOrder is set.
        /// </summary>
        private bool ascending;
        private bool useInto;
        /// <summary>
        /// Written after TOP only while useTop is true; the value itself is not range-checked here.
        /// </summary>
        private long top;


        private long offset;




        public long Offset
        {
            get { return offset; }
            set { offset = value; }
        }

        private bool useOffset;


        public bool UseOffset
        {
            get { return useOffset; }
            set { useOffset = value; }
        }



        private IElement whereClause;
        private ElementCollection columns;
        private ElementCollection orderBy;
        private ElementCollection groupBy;
        /// <summary>
        /// The FROM source. Validation treats a null table as invalid unless noFromClause is set.
        /// </summary>
        private IElement structedTableName;
        private IElement inToClause;
        private IElement having;

        private bool useWithCube;

        /// <summary>
        /// When true, Validation accepts a statement with no table, and StringValue then simply
        /// omits FROM.
        /// </summary>
        private bool noFromClause;


        /// <summary>
        /// All three collections start empty and never null, which StringValue and the clone
        /// methods rely on when they read Count. selectAll, useTop, useInto and noFromClause keep
        /// their default of false.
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

            this.Type = "Select";
            this.Name = name;

            this.OrderByDirections = new List<OrderByDirection>();
        }

        #region ISelectElement Members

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
            get
            {
                return usePercentInTop;
            }

            set
            {
                // UseTop must be set before PERCENT can be turned on: setting true while UseTop is
                // false throws ArgumentException, while setting false is always accepted. Clearing
                // UseTop later leaves this flag set, but StringValue writes PERCENT only when both
                // are true.
                if (!this.UseTop)
                {
                    if (value == true)
                        throw new ArgumentException("Cant use Percent if not using Top");
                }
                usePercentInTop = value;
            }
        }

        public bool SelectAll
        {
            get
            {
                // Any column overrides the flag, and the override is stored, not just returned.
                // Example: set SelectAll true, add column a, then read SelectAll. The read gives
                // false, and it stays false even if the column is later removed.
                if (Columns.Count > 0) { selectAll = false; }
                return selectAll;
            }
            set
            {
                selectAll = value;
            }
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
            // A null collection means select all. It is stored as an empty collection, so later
            // reads of the count still work.
            set
            {
                if (value == null)
                {
                    SelectAll = true;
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
                // Invalid in two cases. The first is no columns without select-all: for example,
                // SelectAll false and Columns.Count 0. The second is a required table that is
                // missing: NoFromClause false and SructedTableName null. Both the result and the
                // Valid flag are written to the inherited validation object on every read, so a
                // caller's earlier Valid value is overwritten.
                if ((!SelectAll && Columns.Count == 0) || (!NoFromClause && SructedTableName == null))
                {
                    validation.Valid = false;
                }
                else
                    validation.Valid = true;

                return validation;
            }

            set
            {
                base.Validation = value;
            }
        }

        #endregion

        /// <summary>
        /// Example: Distinct, UseTop with Top 10, valid columns a and b, a valid table t, and
        /// OrderBy [a] with AscendingOrder false. The result is "SELECT DISTINCT TOP 10 a, b FROM t
        /// ORDER BY a DESC". Clause keywords are written only together with their content, so an
        /// invalid WHERE, table or HAVING drops the whole clause.
        /// </summary>
        public override string StringValue()
        {
            StringBuilder ss = new StringBuilder();
            ss.Append("SELECT ");
            if (Distinct)
            {
                ss.Append("DISTINCT ");
            }
            if (UseTop)
            {
                ss.Append("TOP " + this.Top + " ");
            }

            if (UseTop && usePercentInTop)
            {
                ss.Append(" PERCENT ");
            }
            if (SelectAll)
            {
                ss.Append("* ");
            }
            else
            {
                if (Columns.Count == 0)
                {
                    // This placeholder is written only for the same state that Validation reports
                    // as invalid, so the text is not a usable statement.
                    ss.Append("NO_COLUMNS");
                }
                else
                {
                    ColumnBuilder(ss, Columns, "", 0);
                }
            }
            // INTO needs both the flag and a non-null element; either one alone writes nothing.
            if (useInto && InToClause != null)
            {
                ss.Append(" INTO " + InToClause.StringValue());
            }
            if (structedTableName != null)
            {
                if (structedTableName.Validation.Valid)
                {
                    ss.Append(" FROM ");
                    ss.Append(structedTableName.StringValue());
                }
            }
            if (WhereClause != null)
            {
                if (WhereClause.Validation.Valid)
                {
                    ss.Append(" WHERE ");
                    ss.Append(WhereClause.StringValue());
                }
            }
            //GroupBy
            if (GroupBy.Count > 0)
            {
                // The Count check above is needed because ColumnBuilder requires at least one
                // element from the start index.
                ss.Append(" GROUP BY ");
                ColumnBuilder(ss, GroupBy, "", 0);

            }

            if (this.UseWithCube)
            {
                // Written whenever the flag is set, whether or not a GROUP BY clause was written
                // before it.
                ss.Append(" WITH CUBE ");
            }

            //Having
            if (Having != null)
            {
                if (Having.Validation.Valid)
                {
                    ss.Append(" HAVING ");
                    ss.Append(Having.StringValue());
                }
            }
            
            //------------------ORDER BY--------------
            if (OrderBy.Count > 0)
            {
                ss.Append(" ORDER BY ");
                StringBuilder stack = new StringBuilder();

                // A single direction applies to every ORDER BY column, taken from AscendingOrder.
                if (this.AscendingOrder)
                {
                    ColumnBuilder(stack, OrderBy, " ASC", 0);
                }
                else
                {
                    ColumnBuilder(stack, OrderBy, " DESC", 0);
                }
                ss.Append(stack.ToString());

            }

            return ss.ToString();
        }

        #region ICloneable Members

        /// <summary>
        /// Clones the complete Columns collection (deep copy).
        /// </summary>
        /// <returns>ElementCollection</returns>
        public ElementCollection ColumnsClone()
        {
            OdbcElementFactory elementFactory = OdbcElementFactory.getSqlServerElementFactory();
            ElementCollection col = new ElementCollection();
            
            for (int i = 0; i < Columns.Count; i++)
            {
                IElement iElem = null;
                // Both branches copy through Clone; the CalculatedColumn branch also requires the
                // copy to implement ICalculatedColumn, or the cast throws.
                if (Columns[i] is CalculatedColumn)
                {
                    iElem = (ICalculatedColumn)Columns[i].Clone();
                }
                else
                {
                    iElem = ((IElement)Columns[i].Clone());
                }

                // The copy's own Name is kept when the source name is null; Type and UniqueName
                // are always overwritten.
                if (Columns[i].Name != null)
                {
                    iElem.Name = Columns[i].Name;
                }

                iElem.Type = Columns[i].Type;
                iElem.UniqueName = Columns[i].UniqueName;

                col.Add(iElem);
            }
            return col;
        }
        /// <summary>
        /// clones the complete GroupBy collection (deep copy).
        /// </summary>
        /// <returns>ElementCollection</returns>
        public ElementCollection GroupByClone()
        {
            ElementCollection gpc = new ElementCollection();
            
            for (int i = 0; i < GroupBy.Count; i++)
            {
                IElement iel = null;

                // A CalculatedColumn is rebuilt through its constructor from Value and Name rather
                // than through Clone. TypesExplorer, UniqueName, Type and UseDeclaration are then
                // copied field by field.
                if (GroupBy[i] is CalculatedColumn)
                {
                    iel = new CalculatedColumn(((CalculatedColumn)GroupBy[i]).Value, ((CalculatedColumn)GroupBy[i]).Name);
                    iel.TypesExplorer = GroupBy[i].TypesExplorer;
                    iel.UniqueName = ((CalculatedColumn)GroupBy[i]).UniqueName;
                    iel.Type = ((CalculatedColumn)GroupBy[i]).Type;
                    ((CalculatedColumn)iel).UseDeclaration = ((CalculatedColumn)GroupBy[i]).UseDeclaration;
                }
                else
                {
                    iel = ((IElement)GroupBy[i].Clone());
                }

                // Unlike ColumnsClone, Name is overwritten even when it is null.
                iel.Name = GroupBy[i].Name;
                iel.Type = GroupBy[i].Type;
                iel.UniqueName = GroupBy[i].UniqueName;

                gpc.Add(iel);
            }
            return gpc;
        }
        /// <summary>
        /// Clones the complete OrderBy collection (deep copy).
        /// </summary>
        /// <returns>ElementCollection</returns>
        public ElementCollection OrderByClone()
        {
            ElementCollection obc = new ElementCollection();

            for (int i = 0; i < OrderBy.Count; i++)
            {
                IElement iel = null;

                // Built the same way as GroupByClone: calculated columns are rebuilt from Value
                // and Name, and every other element goes through Clone.
                if (OrderBy[i] is CalculatedColumn)
                {
                    iel = new CalculatedColumn(((CalculatedColumn)OrderBy[i]).Value, ((CalculatedColumn)OrderBy[i]).Name);
                    iel.TypesExplorer = OrderBy[i].TypesExplorer;
                    iel.UniqueName = ((CalculatedColumn)OrderBy[i]).UniqueName;
                    iel.Type = ((CalculatedColumn)OrderBy[i]).Type;
                    ((CalculatedColumn)iel).UseDeclaration = ((CalculatedColumn)OrderBy[i]).UseDeclaration;
                }
                else
                {
                    iel = ((IElement)OrderBy[i].Clone());
                }

                iel.Name = OrderBy[i].Name;
                iel.Type = OrderBy[i].Type;
                iel.UniqueName = OrderBy[i].UniqueName;

                obc.Add(iel);
            }
            return obc;
        }


        /// <summary>
        /// Recursively joins columns[index..] with ", ", appending the suffix after each column.
        /// Example with suffix " DESC": "a DESC, b DESC". The call needs at least one element from
        /// index onward. An invalid column is skipped, and the separator before a column is written
        /// only if that column is valid.
        /// </summary>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix, int index)
        {
            // The last element ends the recursion and never adds a separator, so a list never ends
            // with a trailing comma. Example: for [a, b invalid], index 0 writes "a"; the comma is
            // skipped because b is invalid; index 1 writes nothing, giving "a". An empty range
            // does not reach this branch: columns[index] is read below and throws.
            if (columns.Count - index == 1)
            {
                if (columns[index].Validation.Valid)
                {
                    sb.Append(columns[index].StringValue() + columnSuffix);
                }
                return sb;
            }

            if (columns[index].Validation.Valid)
            {
                sb.Append(columns[index].StringValue() + columnSuffix);
            }

            if (Databases.Translation.Helpers.HasValidColumn(columns, index))
            {
                // The comma before a column is written at the previous column's step, so a skipped
                // invalid column adds no separator. Example: for [a, b invalid, c], step 0 writes
                // "a" with no comma, since b is invalid. Step 1 writes nothing for b, then writes
                // ", " because c is valid. Step 2 writes "c", giving "a, c", provided
                // HasValidColumn also holds at those steps.
                if ((columns[index + 1]).Validation.Valid)
                {
                    sb.Append(", ");
                }
            }

            ColumnBuilder(sb, columns, columnSuffix, index + 1);
            return sb;
        }

        public override object Clone()
        {
            // The constructor supplies empty collections and the default Type, and the steps below
            // overwrite them.
            Select selectInstance = new Select(this.Name);

            selectInstance.TypesExplorer = this.TypesExplorer;
            selectInstance.Distinct = this.Distinct;
            // Read through the getter, so the copy gets false whenever this statement has columns.
            selectInstance.SelectAll = this.SelectAll;
            selectInstance.AscendingOrder = this.AscendingOrder;
            selectInstance.Top = this.Top;
            selectInstance.UseTop = this.UseTop;
            selectInstance.Tag = this.Tag;
            // UseTop is copied two lines earlier so that this setter does not throw when
            // UsePercentInTop is true.
            selectInstance.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) selectInstance.InToClause = (IElement)this.InToClause.Clone();
            Databases.Translation.Helpers.CopySelectOptions(this, selectInstance);

            if (SructedTableName != null)
                selectInstance.SructedTableName = (IElement)SructedTableName.Clone();

            // A null or empty Type leaves the constructor's "Select" on the copy.
            if (this.Type != null && this.Type != "")
                selectInstance.Type = this.Type;

            // An invalid WHERE clause is not copied, so the copy has none. ReferencesClone copies
            // the clause regardless of validity.
            if (WhereClause != null)
                if (WhereClause.Validation.Valid)
                    selectInstance.WhereClause = (IElement)WhereClause.Clone();

            // ColumnsClone always returns a collection, so the setter's null branch that forces
            // SelectAll is not taken here.
            selectInstance.Columns = ColumnsClone();

            selectInstance.GroupBy = GroupByClone();

            selectInstance.OrderBy = OrderByClone();

            if (this.Having != null)
                selectInstance.Having = (IElement)this.Having.Clone();

            return selectInstance;
        }

        /// <summary>
        /// Mirrors Clone, but every child is copied through ReferencesClone with the same
        /// referencesList and index. It also copies the References list and copies WHERE without
        /// checking its validity. Columns, GROUP BY and ORDER BY are appended to the empty
        /// collections the constructor created, instead of being replaced.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            Select selectInstance = new Select(this.Name);

            selectInstance.TypesExplorer = this.TypesExplorer;
            selectInstance.Distinct = this.Distinct;
            selectInstance.SelectAll = this.SelectAll;
            selectInstance.AscendingOrder = this.AscendingOrder;
            selectInstance.Top = this.Top;
            selectInstance.UseTop = this.UseTop;
            selectInstance.Tag = this.Tag;
            selectInstance.UsePercentInTop = this.UsePercentInTop;
            if (this.InToClause != null) selectInstance.InToClause = this.InToClause.ReferencesClone(referencesList, index);
            Databases.Translation.Helpers.CopySelectOptions(this, selectInstance);

            for(int i = 0; i < this.References.Count; i++)
            {
                selectInstance.References.Add(((IElement)this.References[i]).ReferencesClone(referencesList, index));
            }

            if (SructedTableName != null)
                selectInstance.SructedTableName = (IElement)(SructedTableName.ReferencesClone(referencesList, index));

            if (this.Type != null && this.Type != "")
                selectInstance.Type = this.Type;

            if (WhereClause != null)
                selectInstance.WhereClause = WhereClause.ReferencesClone(referencesList, index);


            for (int i = 0; i < Columns.Count; i++)
            {
                IElement iEl = null;

                if (Columns[i] is CalculatedColumn)
                {
                    iEl = (ICalculatedColumn)(Columns[i].ReferencesClone(referencesList, index));
                }
                else
                {
                    iEl = ((IElement)Columns[i].ReferencesClone( referencesList, index));
                }

                // As in ColumnsClone, a null source Name leaves the copy's own name.
                if (Columns[i].Name != null)
                {
                    iEl.Name = Columns[i].Name;
                }

                iEl.Type = Columns[i].Type;
                iEl.UniqueName = Columns[i].UniqueName;
      

                selectInstance.Columns.Add(iEl);
            }

            for (int i = 0; i < GroupBy.Count; i++)
            {
                IElement iEl = null;

                if (GroupBy[i] is CalculatedColumn)
                {
                    iEl = (ICalculatedColumn)(GroupBy[i].ReferencesClone( referencesList, index));
                }
                else
                {
                    iEl = ((IElement)(GroupBy[i].ReferencesClone(referencesList, index)));
                }

                iEl.Name = GroupBy[i].Name;
                iEl.Type = GroupBy[i].Type;
                iEl.UniqueName = GroupBy[i].UniqueName;
                
                selectInstance.GroupBy.Add(iEl);
            }


            for (int i = 0; i < OrderBy.Count; i++)
            {
                IElement iEl = null;

                if (OrderBy[i] is CalculatedColumn)
                {
                    iEl = ((IElement)(ICalculatedColumn)OrderBy[i]).ReferencesClone( referencesList, index);
                }
                else
                {
                    iEl = OrderBy[i].ReferencesClone( referencesList, index);
                }

                iEl.Name = OrderBy[i].Name;
                iEl.Type = OrderBy[i].Type;
                iEl.UniqueName = OrderBy[i].UniqueName;

                selectInstance.OrderBy.Add(iEl);
            }
            if (this.Having!=null)
                selectInstance.Having = Having.ReferencesClone(referencesList, index);

            // Hashtable.Contains looks up keys, so the copy is recorded only when this instance is
            // a key in index. Because the children were copied first, any entries they added come
            // earlier in referencesList than this one.
            if (index.Contains(this))
            {
                referencesList.Add(selectInstance);
            }
            return selectInstance;
        }

        
        #endregion

        #region ISerialize implementation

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
