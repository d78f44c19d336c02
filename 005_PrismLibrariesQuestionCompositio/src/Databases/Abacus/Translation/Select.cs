/*
 * Models one SQL SELECT statement as a tree of elements and renders it as text. StringValue walks
 * the parts in a fixed order: the column list or *, then INTO, FROM, WHERE, GROUP BY, WITH CUBE,
 * HAVING, ORDER BY, LIMIT and OFFSET. It skips any optional part that is null or reports itself
 * invalid, and builds comma-separated lists with the recursive ColumnBuilder overloads. OrderBy
 * and OrderByDirections are parallel lists matched by index. Clone deep-copies each part through
 * ICloneable. ReferencesClone instead sends each part through its own ReferencesClone, so one
 * shared list and lookup table follow the copy of a whole tree.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.IO;
using System.ServiceModel;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Abacus.Translation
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
        /// Row count written after LIMIT when useTop is set. No range check is applied, so zero or
        /// negative values are emitted as they are.
        /// </summary>
        private long top;
        private long offset;
        private bool useOffset;

        /// <summary>
        /// Read by position: entry i is written after OrderBy[i]. The list must therefore hold at
        /// least as many entries as OrderBy whenever ORDER BY is rendered.
        /// </summary>
        public List<OrderByDirection> OrderByDirections { get; set; }
      
        public long Offset { get { return offset; } set { offset = value; } }
        public bool UseOffset { get { return useOffset; } set { useOffset = value; } }
        public bool AscendingOrder { get { return ascending; } set { ascending = value; } }
        public bool Distinct { get { return distinct; } set { distinct = value; } }
        public bool UseTop { get { return useTop; } set { useTop = value; } }
        public bool UseInTo { get { return useInto; } set { useInto = value; } }
        public bool UseWithCube { get { return useWithCube; } set { useWithCube = value; } }
        public bool NoFromClause { get { return noFromClause; } set { noFromClause = value; } }

        public bool UsePercentInTop
        {
            get { return usePercentInTop; }
            set
            {
                // Turning the flag on needs UseTop to be true already, while turning it off always
                // passes. Clone and ReferencesClone assign UseTop first so this check sees the
                // copied value.
                if (!UseTop) if (value) throw new ArgumentException("Cant use Percent if not using Top");
                usePercentInTop = value;
            }
        }
        public bool SelectAll
        {
            get
            {
                // A non-empty Columns collection overrides the flag, and the getter also clears
                // the stored field. It therefore stays false even if Columns is emptied later,
                // until SelectAll is set again.
                if (Columns.Count > 0) selectAll = false;
                return selectAll;
            }
            set
            {
                selectAll = value;
            }
        }

        private IElement whereClause = null;
        private ElementCollection columns = new ElementCollection();
        private ElementCollection orderBy = new ElementCollection();
        private ElementCollection groupBy = new ElementCollection();
        private IElement structedTableName;
        private IElement inToClause;
        private IElement having;
        private bool useWithCube = false;
        private bool noFromClause = false;

        public IElement WhereClause { get { return whereClause; } set { whereClause = value; } }
        public IElement SructedTableName { get { return structedTableName; } set { structedTableName = value; } }
        public IElement InToClause { get { return inToClause; } set { inToClause = value; } }
        public IElement Having { get { return having; } set { having = value; } }
        /// <summary>
        /// Assigning null switches SelectAll on and stores an empty collection, so readers never
        /// see a null Columns.
        /// </summary>
        public ElementCollection Columns { get { return columns; } set { if (value == null) SelectAll = true; columns = value ?? new ElementCollection(); } }
        public ElementCollection OrderBy { get { return orderBy; } set { orderBy = value; } }
        public ElementCollection GroupBy { get { return groupBy; } set { groupBy = value; } }
        public long Top  {get  { return  top;  }  set  { top = value; }  }

        public override ElementValidation Validation
        {
            get
            {
                // Invalid when neither * nor any column is selected, or when a FROM table is
                // required (NoFromClause false) but none is set. The result is written into the
                // inherited validation object, which is then returned.
                if ((!SelectAll && Columns.Count == 0) || (!NoFromClause && SructedTableName == null)) validation.Valid = false; else validation.Valid = true;
                return validation;
            }
            set { base.Validation = value; }
        }

        internal Select(string name)
        {
            OrderByDirections = new List<OrderByDirection>();
            distinct = false;
            ascending = false;
            usePercentInTop = false;
            useWithCube = false;
            Type = "Select";
            Name = name;
           
        }

        public override string StringValue()
        {
            int numOfOperands = References.Count;

            StringBuilder sb = new StringBuilder();
            sb.Append("SELECT ");
            if (Distinct) sb.Append("DISTINCT ");
            // PERCENT is written only when both UseTop and the percent flag are set. The row count
            // itself is emitted later, as the LIMIT clause.
            if (UseTop && usePercentInTop) sb.Append(" PERCENT ");

            // SelectAll takes priority over the column list. With neither, the placeholder
            // NO_COLUMNS is written, which matches the state Validation marks invalid.
            if (SelectAll) sb.Append("* ");
            else if (Columns.Count == 0) sb.Append("NO_COLUMNS");
            else ColumnBuilder(sb, Columns, "", 0);

            // INTO needs both the private useInto flag (set through UseInTo) and a non-null
            // clause.
            if (useInto && InToClause != null) sb.Append(" INTO " + InToClause.StringValue());
            // An invalid table, WHERE or HAVING part is silently left out instead of failing the
            // render.
            if (structedTableName != null && structedTableName.Validation.Valid)
            {
                sb.Append(" FROM ");
                sb.Append(structedTableName.StringValue());
            }
            if ((WhereClause != null) && WhereClause.Validation.Valid)
            {
                sb.Append(" WHERE ");
                sb.Append(WhereClause.StringValue());
            }

            // ColumnBuilder cannot take an empty list, hence the Count check. For example, GroupBy
            // holding valid a and b gives " GROUP BY a, b " when the helper accepts the first
            // position.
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
            if (OrderBy.Count > 0)
            {
               sb.Append(" ORDER BY ");
                // The directional overload writes OrderByDirections[i] after each column. For
                // OrderBy x, y it gives "x d0, y d1", where d0 and d1 are the text of the first
                // two directions.
                StringBuilder tempsb = new StringBuilder();
                ColumnBuilder(tempsb, OrderBy,OrderByDirections, 0);
                sb.Append(tempsb.ToString());
            }

            // Top is written as a trailing LIMIT clause: with UseTop true and Top 10, the text
            // ends in " LIMIT 10 ".
            if (useTop)
            {
                sb.Append(" LIMIT ");
                sb.Append(Top);
                sb.Append(" ");
            }

            // OFFSET is emitted on its own flag, whether or not LIMIT was written.
            if (useOffset)
            {
                sb.Append(" OFFSET ");
                sb.Append(Offset);
                sb.Append(" ");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Copies each column through ICloneable, so every entry must implement it or the cast
        /// throws. It then reapplies Type, UniqueName and any non-null Name from the original onto
        /// the copy.
        /// </summary>
        public ElementCollection ColumnsClone()
        {
            AbacusElementFactory elementFactory = AbacusElementFactory.getMonetElementFactory();
            ElementCollection tempColumns = new ElementCollection();
            for (int i = 0; i < Columns.Count; i++)
            {
                IElement column=null;
                if (Columns[i] is CalculatedColumn)
                {

                    column = ((ICalculatedColumn)((ICloneable)Columns[i]).Clone());
                }
                else
                {
                    column = (IElement)((ICloneable)Columns[i]).Clone();
                }
               
                if (Columns[i].Name != null) column.Name = Columns[i].Name;
                column.Type = Columns[i].Type;
                column.UniqueName = Columns[i].UniqueName;
                tempColumns.Add(column);
            }
            return tempColumns;
        }

        public ElementCollection GroupByClone()
        {
            ElementCollection tempColumns = new ElementCollection();
            for (int i = 0; i < GroupBy.Count; i++)
            {
                IElement column=null;

                if (GroupBy[i] is CalculatedColumn)
                {
                    // A calculated column is rebuilt from its Value and Name instead of going
                    // through Clone. It then receives the source's TypesExplorer, UniqueName, Type
                    // and UseDeclaration.
                    column = new CalculatedColumn(((CalculatedColumn)GroupBy[i]).Value,((CalculatedColumn)GroupBy[i]).Name);
                    column.TypesExplorer = GroupBy[i].TypesExplorer;
                    column.UniqueName = ((CalculatedColumn)GroupBy[i]).UniqueName;
                    column.Type = ((CalculatedColumn)GroupBy[i]).Type;
                    ((CalculatedColumn)column).UseDeclaration = ((CalculatedColumn)GroupBy[i]).UseDeclaration;
                }
                else
                {
                    column = (IElement)((ICloneable)GroupBy[i]).Clone();
                }

               
                // Unlike ColumnsClone, Name is copied even when it is null.
                column.Name = GroupBy[i].Name;
                column.Type = GroupBy[i].Type;
                column.UniqueName = GroupBy[i].UniqueName;
                tempColumns.Add(column);
            }
            return tempColumns;
        }

        /// <summary>
        /// Same scheme as GroupByClone, applied to OrderBy. The matching directions list is copied
        /// separately, by Clone.
        /// </summary>
        public  ElementCollection OrderByClone()
        {
            ElementCollection tempColumns = new ElementCollection();
            for (int i = 0; i < OrderBy.Count; i++)
            {
                IElement column = null;

                if (OrderBy[i] is CalculatedColumn)
                {
                    column = new CalculatedColumn(((CalculatedColumn)OrderBy[i]).Value, ((CalculatedColumn)OrderBy[i]).Name);
                    column.TypesExplorer = OrderBy[i].TypesExplorer;
                    column.UniqueName = ((CalculatedColumn)OrderBy[i]).UniqueName;
                    column.Type = ((CalculatedColumn)OrderBy[i]).Type;
                    ((CalculatedColumn) column).UseDeclaration = ((CalculatedColumn)OrderBy[i]).UseDeclaration;
                }
                else
                {
                    column = (IElement)((ICloneable)OrderBy[i]).Clone(); 
                }

                column.Name = OrderBy[i].Name;  
                column.Type = OrderBy[i].Type;
                column.UniqueName = OrderBy[i].UniqueName;
                tempColumns.Add(column);
            }
            return tempColumns;
        }

        /// <summary>
        /// Appends columns[index] onward, recursing one level per element, so the list must hold at
        /// least index+1 entries. With an empty list, Count - index is zero and columns[0] throws.
        /// Invalid entries are skipped. The suffix plus ", " goes between entries only when
        /// Helpers.HasValidColumn accepts the position and the next entry is valid. The last entry
        /// is followed by a space and the suffix.
        /// </summary>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix,int index)
        {
            if ((columns.Count - index) != 1)
            {
                if (columns[index].Validation.Valid) sb.Append(columns[index].StringValue());
                if (Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid)
                    sb.Append(columnSuffix + ", ");
                ColumnBuilder(sb, columns, columnSuffix, index + 1);
            }
            else
            {
                if(columns[index].Validation.Valid)  sb.Append(columns[index].StringValue() + " " + columnSuffix);
            }
            return sb;
        }

        /// <summary>
        /// Uses the same recursion as the suffix overload, but after each valid column it writes
        /// the orderByDirection entry at the same index. orderByDirection must hold at least
        /// columns.Count entries, or the indexer throws.
        /// </summary>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, List<OrderByDirection> orderByDirection, int index)
        {
            if ((columns.Count - index) != 1)
            {

                if (columns[index].Validation.Valid)
                    sb.Append(columns[index].StringValue() + " " + orderByDirection[index]);
                if (Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid)
                {
                    sb.Append(", ");
                }

                ColumnBuilder(sb, columns, orderByDirection, index + 1);
            }
            else
            {
                if (columns[index].Validation.Valid)
                    sb.Append(columns[index].StringValue() + " " + orderByDirection[index]);
            }

            return sb;
        }

        


        /// <summary>
        /// Deep copy. SelectAll is assigned before Columns, and UseTop before UsePercentInTop so
        /// the setter's check passes. A WHERE clause is copied only when valid, so an invalid one
        /// is dropped from the copy, while HAVING is copied whatever its state.
        /// </summary>
        public override object Clone()
        {
            Select tempSelect = new Select(Name);
            tempSelect.TypesExplorer = TypesExplorer;
            tempSelect.Distinct = Distinct;
            tempSelect.SelectAll = SelectAll;
            tempSelect.AscendingOrder = AscendingOrder;
            tempSelect.Top = Top;
            tempSelect.UseTop = UseTop;
            tempSelect.Tag = Tag;
            tempSelect.UsePercentInTop = UsePercentInTop;

            if (SructedTableName!= null) tempSelect.SructedTableName = (IElement) ((ICloneable)SructedTableName).Clone();
            if (Type != null && Type!="") tempSelect.Type = Type;
            if (WhereClause != null && WhereClause.Validation.Valid) tempSelect.WhereClause = (IElement)((ICloneable)WhereClause).Clone();
            tempSelect.Columns = ColumnsClone();
            tempSelect.GroupBy = GroupByClone();
            tempSelect.OrderBy = OrderByClone();
            // A new list, so reordering directions on the copy does not touch this statement.
            if (OrderByDirections != null) tempSelect.OrderByDirections = new List<OrderByDirection>(OrderByDirections);
            Databases.Translation.Helpers.CopySelectOptions(this, tempSelect);
            if (InToClause != null) tempSelect.InToClause = (IElement)((ICloneable)InToClause).Clone();
            if (Having != null) tempSelect.Having = (IElement)((ICloneable)Having).Clone();
            
            return tempSelect;
        }

        /// <summary>
        /// Builds the copy like Clone, but each child goes through its own ReferencesClone with the
        /// same referencesList and index, and the References collection is copied as well. Unlike
        /// Clone, WHERE is copied even when it is invalid.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            Select tempSelect = new Select(Name);
            tempSelect.TypesExplorer = TypesExplorer;
            tempSelect.Distinct = Distinct;
            tempSelect.SelectAll = SelectAll;
            tempSelect.AscendingOrder = AscendingOrder;
            tempSelect.Top = Top;
            tempSelect.UseTop = UseTop;
            tempSelect.Tag = Tag;
            tempSelect.UsePercentInTop = UsePercentInTop;
            if (Type != null && Type != "") tempSelect.Type = Type;
            if (OrderByDirections != null) tempSelect.OrderByDirections = new List<OrderByDirection>(OrderByDirections);
            Databases.Translation.Helpers.CopySelectOptions(this, tempSelect);

            // Each reference is cloned in turn and appended to the new Select's References
            // collection.
            for (int i = 0; i < base.References.Count; i++)
            {
                tempSelect.References.Add(((IElement)References[i]).ReferencesClone(referencesList, index));//clone references
            }
            if (SructedTableName != null) tempSelect.SructedTableName = (IElement)SructedTableName.ReferencesClone(referencesList, index);
            if (WhereClause != null) tempSelect.WhereClause = (IElement)WhereClause.ReferencesClone(referencesList, index);
            if (InToClause != null) tempSelect.InToClause = InToClause.ReferencesClone(referencesList, index);

            // A fresh Select starts with empty collections, so copies are appended. SelectAll was
            // copied earlier, but its getter reads false once any column is added here.
            for (int i = 0; i < Columns.Count; i++)
            {
                IElement column = null;

                if (Columns[i] is CalculatedColumn)
                {
                    column = (ICalculatedColumn)((ICalculatedColumn)Columns[i]).ReferencesClone(referencesList, index);
                }
                else
                {
                    column = Columns[i].ReferencesClone(referencesList, index);
                }

                if (Columns[i].Name != null) column.Name = Columns[i].Name;
                column.Type = Columns[i].Type;
                column.UniqueName = Columns[i].UniqueName;
                tempSelect.Columns.Add(column);

            }

            for (int i = 0; i < GroupBy.Count; i++)
            {

                IElement column = null;

                if (GroupBy[i] is CalculatedColumn)
                {
                    column = (ICalculatedColumn)GroupBy[i].ReferencesClone(referencesList, index);
                }
                else
                {
                    column = GroupBy[i].ReferencesClone(referencesList, index);
                }

                column.Name = GroupBy[i].Name;
                column.Type = GroupBy[i].Type;
                column.UniqueName = GroupBy[i].UniqueName;
                tempSelect.GroupBy.Add(column);

            }

            for (int i = 0; i < OrderBy.Count; i++)
            {
                IElement column = null;

                if (OrderBy[i] is CalculatedColumn)
                {
                    column = ((ICalculatedColumn)((ICalculatedColumn)OrderBy[i]).ReferencesClone(referencesList, index));
                }
                else
                {
                    column = OrderBy[i].ReferencesClone(referencesList, index);
                }

                column.Name = OrderBy[i].Name;
                column.Type = OrderBy[i].Type;
                column.UniqueName = OrderBy[i].UniqueName;
                tempSelect.OrderBy.Add(column);
            }

            if (Having != null) tempSelect.Having = Having.ReferencesClone(referencesList, index);
            // When this original is a key in index, its new copy is added to referencesList, so
            // the caller gathers the copies of the elements it marked.
            if (index.Contains(this))
                referencesList.Add(tempSelect);
            return tempSelect;
        }


        public string Serialize()
        {
            return null;
        }

        #region ISerialize Members

        void ISerialize.Serialize(StreamWriter writer)
        {
        }

        #endregion
    }
}
