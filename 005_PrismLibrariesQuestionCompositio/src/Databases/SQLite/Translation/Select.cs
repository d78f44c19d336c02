using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Xml.Serialization;

using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Runtime.Common.Graphs;



namespace Prism.Libraries.QuestionComposition.Databases.SQLite.Translation
{
    public class Select : Element, Libraries.QuestionComposition.Databases.Translation.Common.ISelect
    {
        private bool distinct;
        private bool selectAll;
        private bool useTop;
        private bool usePercentInTop;
        private bool ascending;
        private bool useInto;

        /// <summary>
        /// The top value.
        /// </summary>
        private long top;

        /// <summary>
        /// The Offset value.
        /// </summary>
        private long offset;

        /// <summary>
        /// Use offset or not.
        /// </summary>
        private bool useOffset;

        /// <summary>
        /// The where clause.
        /// </summary>
        private IElement whereClause;

        /// <summary>
        /// The columns.
        /// </summary>
        private ElementCollection columns;

        /// <summary>
        /// The orderby.
        /// </summary>
        private ElementCollection orderBy;

        /// <summary>
        /// The group by.
        /// </summary>
        private ElementCollection groupBy;

        /// <summary>
        /// The structed table name.
        /// </summary>
        private IElement structedTableName;

        /// <summary>
        /// The in to clause.
        /// </summary>
        private IElement inToClause;

        /// <summary>
        /// The having.
        /// </summary>
        private IElement having;

        /// <summary>
        /// Use the With Cube
        /// </summary>
        private bool useWithCube;
        
        /// <summary>
        /// No From Clause
        /// </summary>
        private bool noFromClause;

        #region ctor

        /// <summary>
        /// Initializes a new instance of the Select class.
        /// </summary>
        /// <param name="name">
        /// The name.
        /// </param>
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
            base.Type = typeof(Select).Name;
            this.OrderByDirections = new List<Prism.Libraries.QuestionComposition.Databases.Translation.OrderByDirection>();
        }
        #endregion


        public List<Prism.Libraries.QuestionComposition.Databases.Translation.OrderByDirection> OrderByDirections { get; set; }

        #region Properties

        public bool AscendingOrder
        {
            get { return this.ascending; }
            set { this.ascending = value; }
        }

        /// <summary>
        /// Gets or sets the Distinct.
        /// </summary>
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
        /// Gets or sets a value indicating whether UseTop.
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
        /// Gets or sets a value indicating whether NoFromClause.
        /// </summary>
        public bool NoFromClause
        {
            get
            {
                return this.noFromClause;
            }

            set
            {
                this.noFromClause = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether UseInTo.
        /// </summary>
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

        /// <summary>
        /// Gets or sets a value indicating whether UseWithCube.
        /// </summary>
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
        /// Gets or sets the UsePercentInTop.
        /// </summary>
        /// <exception cref="ArgumentException">
        /// if you try to change property value while UseTop is false;
        /// </exception>
        public bool UsePercentInTop
        {
            get
            {
                return this.usePercentInTop;
            }

            set
            {
                if (!this.UseTop)
                {
                    if (value)
                    {
                        throw new ArgumentException("Cant use Percent if not using Top");
                    }
                }

                this.usePercentInTop = value;
            }
        }

        /// <summary>
        /// Gets or sets the SelectAll.
        /// <remarks>if you want to use all clause with out applying any where condition 
        /// or columns selection, then you can use * property which
        /// indicate * character in the resulted sql statement.</remarks>
        /// </summary>
        public bool SelectAll
        {
            // Once any column exists, this getter clears the stored flag itself. An explicit
            // column list therefore always wins over "*", and the flag stays false even if the
            // columns are later removed.
            get
            {
                if (this.Columns.Count > 0)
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

        /// <summary>
        /// Gets or sets the WhereClause.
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
        /// Gets or sets the StructedTableName.
        /// </summary>
        public IElement SructedTableName
        {
            set
            {
                this.structedTableName = value;
            }

            get
            {
                return this.structedTableName;
            }
        }

        /// <summary>
        /// Gets or sets the InToClause.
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
        /// Gets or sets the Having.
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
        /// Gets or sets the Columns.
        /// else * will applied to all selected columns.
        /// </summary>
        public ElementCollection Columns
        {
            get
            {
                return this.columns;
            }

            set
            {
                // Assigning null turns on SelectAll and stores an empty collection, so later
                // reads of Columns.Count stay safe.
                if (value == null)
                {
                    this.SelectAll = true;
                    value = new ElementCollection();
                }

                this.columns = value;
            }
        }

        /// <summary>
        /// Gets or sets the OrderBy.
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

        /// <summary>
        /// Gets or sets the GroupBy.
        /// </summary>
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

        /// <summary>
        /// Gets or sets the Top.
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
        /// Gets or sets a value indicating the records offset.
        /// </summary>
        public long Offset
        {
            get
            {
                return this.offset;
            }

            set
            {
                this.offset = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the offset clause will take effect.
        /// </summary>
        public bool UseOffset
        {
            get
            {
                return this.useOffset;
            }

            set
            {
                this.useOffset = value;
            }
        }

        public override ElementValidation Validation
        {
            get
            {
                // A select is valid only if it has columns or "*", and has a table unless
                // NoFromClause is set. StringValue does not check this, so an invalid select still
                // renders text.
                if ((!this.SelectAll && this.Columns.Count == 0))
                {
                    this.validation.Valid = false;
                }
                else if (!this.NoFromClause && this.SructedTableName == null)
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

        /// <summary>
        /// The to string.
        /// </summary>
        /// <returns>
        /// The System.String.
        /// </returns>
        public override string StringValue()
        {
            int refCount = base.References.Count;
            StringBuilder buffer = new StringBuilder();
            buffer.Append("SELECT ");

            if (this.Distinct)
            {
                buffer.Append("DISTINCT ");
            }

            if (this.SelectAll)
            {
                buffer.Append("* ");
            }
            else
            {
                // An empty column list with SelectAll off reaches ColumnBuilder, which reads index
                // 1 of an empty collection and throws.
                this.ColumnBuilder(buffer, this.Columns, string.Empty, 0);
            }

            // INTO is written only when both the flag and the clause are set. A clause assigned
            // without UseInTo is silently dropped.
            if (this.useInto && this.InToClause != null)
            {
                buffer.Append(" INTO " + this.InToClause.StringValue());
            }

            // FROM is left out whenever the table element is null or invalid, whatever
            // NoFromClause says.
            if (this.structedTableName != null && this.structedTableName.Validation.Valid)
            {
                buffer.Append(" FROM ");
                buffer.Append(this.structedTableName.StringValue());

            }


            if (this.WhereClause != null && this.WhereClause.Validation.Valid)
            {
                buffer.Append(" WHERE ");
                buffer.Append(this.WhereClause.StringValue());
            }

            if (this.GroupBy.Count > 0)
            {
                buffer.Append(" GROUP BY ");
                this.ColumnBuilder(buffer, this.GroupBy, string.Empty, 0);
            }

            if (this.UseWithCube)
            {
                buffer.Append(" WITH CUBE ");
            }

            if (this.Having != null && this.Having.Validation.Valid)
            {
                buffer.Append(" HAVING ");
                buffer.Append(this.Having.StringValue());
            }

            // One direction applies to every ORDER BY column. OrderByDirections is not consulted
            // here. For example, two columns with AscendingOrder off give "a DESC, b DESC".
            if (this.OrderBy.Count > 0)
            {
                buffer.Append(" ORDER BY ");


                StringBuilder orderBySB = new StringBuilder();
                if (this.AscendingOrder)
                {
                    this.ColumnBuilder(orderBySB, this.OrderBy, "ASC", 0);
                }
                else
                {
                    this.ColumnBuilder(orderBySB, this.OrderBy, "DESC", 0);
                }

                buffer.Append(orderBySB.ToString());

            }

            // Top becomes a LIMIT after ORDER BY, and Offset an OFFSET when UseOffset is set.
            // UsePercentInTop and OrderByDirections are never rendered by this method.
            if (this.UseTop)
            {
                buffer.Append(" LIMIT " + this.Top + " ");
            }

            if (this.UseOffset)
            {
                buffer.Append(" OFFSET " + this.Offset + " ");
            }


            return buffer.ToString();
        }

        /// <summary>
        /// The columns clone.
        /// </summary>
        /// <returns>
        /// The Prism.Runtime.UAS.AbstractLanguage.ElementCollection.
        /// </returns>
        public ElementCollection ColumnsClone()
        {
            SQLiteElementFactory factory = SQLiteElementFactory.getSqliteServerElementFactory();

            ElementCollection collection = new ElementCollection();

            int len = this.Columns.Count;
            for (int i = 0; i < len; i++)
            {
                IElement cloned;
                if (this.Columns[i] is CalculatedColumn)
                {
                    // The cast to ICalculatedColumn does not change behaviour, because both
                    // branches call the element's own Clone.
                    cloned = (Libraries.QuestionComposition.Databases.Translation.Common.ICalculatedColumn)((ICloneable)(this.Columns[i])).Clone();
                }
                else
                {
                    cloned = (IElement)((ICloneable)(this.Columns[i])).Clone();
                }

                // A null source name keeps whatever name the element's Clone produced instead of
                // overwriting it with null.
                if (this.Columns[i].Name != null)
                {
                    cloned.Name = this.Columns[i].Name;
                }

                cloned.Type = this.Columns[i].Type;
                cloned.UniqueName = this.Columns[i].UniqueName;
                collection.Add(cloned);
            }

            return collection;
        }

        /// <summary>
        /// The group by clone.
        /// </summary>
        /// <returns>
        /// The Prism.Runtime.UAS.AbstractLanguage.ElementCollection.
        /// </returns>
        public ElementCollection GroupByClone()
        {
            ElementCollection collection = new ElementCollection();

            int len = this.GroupBy.Count;
            for (int i = 0; i < len; i++)
            {
                IElement cloned;
                if (this.GroupBy[i] is CalculatedColumn)
                {
                    // Unlike ColumnsClone, calculated columns here are rebuilt around the same
                    // Value instance rather than a cloned one, so the copy and the original share
                    // one expression.
                    cloned = new CalculatedColumn(((CalculatedColumn)this.GroupBy[i]).Value, ((CalculatedColumn)this.GroupBy[i]).Name);

                    cloned.TypesExplorer = this.GroupBy[i].TypesExplorer;
                    cloned.UniqueName = ((CalculatedColumn)this.GroupBy[i]).UniqueName;
                    cloned.Type = ((CalculatedColumn)this.GroupBy[i]).Type;
                    ((CalculatedColumn)cloned).UseDeclaration = ((CalculatedColumn)this.GroupBy[i]).UseDeclaration;

                }
                else
                {
                    // cast clone to IElement cloned.
                    cloned = (IElement)((ICloneable)(this.GroupBy[i])).Clone();
                }

                cloned.Name = this.GroupBy[i].Name;
                cloned.Type = this.GroupBy[i].Type;
                cloned.UniqueName = this.GroupBy[i].UniqueName;

                collection.Add(cloned);
            }

            return collection;
        }

        /// <summary>
        /// The order by clone.
        /// </summary>
        /// <returns>
        /// The Prism.Runtime.UAS.AbstractLanguage.ElementCollection.
        /// </returns>
        public ElementCollection OrderByClone()
        {
            ElementCollection collection = new ElementCollection();

            int len = this.OrderBy.Count;
            for (int i = 0; i < len; i++)
            {
                IElement cloned;
                if (this.OrderBy[i] is CalculatedColumn)
                {
                    // As with GroupBy, the rebuilt column shares its Value expression with the
                    // original.
                    cloned = new CalculatedColumn(((CalculatedColumn)this.OrderBy[i]).Value, ((CalculatedColumn)this.OrderBy[i]).Name);

                    cloned.TypesExplorer = this.OrderBy[i].TypesExplorer;
                    cloned.UniqueName = ((CalculatedColumn)this.OrderBy[i]).UniqueName;
                    cloned.Type = ((CalculatedColumn)this.OrderBy[i]).Type;
                    ((CalculatedColumn)cloned).UseDeclaration = ((CalculatedColumn)this.OrderBy[i]).UseDeclaration;

                }
                else
                {
                    // cast clone to IElement cloned.
                    cloned = (IElement)((ICloneable)(this.OrderBy[i])).Clone();
                }

                cloned.Name = this.OrderBy[i].Name;
                cloned.Type = this.OrderBy[i].Type;
                cloned.UniqueName = this.OrderBy[i].UniqueName;

                collection.Add(cloned);
            }

            return collection;
        }

        /// <summary>
        /// recursive parser for a super class formula with super class element.
        /// </summary>
        /// <param name="sb">
        /// The string buffer to which we will append strings.
        /// </param>
        /// <param name="columns">
        /// The columns to format
        /// </param>
        /// <param name="columnSuffix">
        /// The column Suffix.
        /// </param>
        /// <param name="index">
        /// The index of current column.
        /// </param>
        /// <returns>
        /// The System.Text.StringBuilder.
        /// </returns>
        private StringBuilder ColumnBuilder(StringBuilder sb, ElementCollection columns, string columnSuffix, int index)
        {
            // skip last comma by processing the last instance.
            // recursive

            if (columns.Count - index == 1) // if we reached the last item in collection.
            {
                if (columns[index].Validation.Valid)
                {
                    sb.Append(columns[index].StringValue() + "" + " " + columnSuffix);
                }

                return sb;
            }
            else
            {
                if (columns[index].Validation.Valid)
                {
                    sb.Append(columns[index].StringValue() + (columnSuffix.Length > 0 ? " " + columnSuffix : ""));
                }

                // A separator is written only when a column up to this one is valid and the next
                // element is valid.
                if (Databases.Translation.Helpers.HasValidColumn(columns, index) && columns[index + 1].Validation.Valid)
                {
                    sb.Append(", ");
                }

                return this.ColumnBuilder(sb, columns, columnSuffix, index + 1);
            }
        }
        #endregion

        #region Enhancements

        public override Object Clone()
        {
            Select cloned = new Select(Name);

            // set element's properties.
            cloned.TypesExplorer = TypesExplorer;
            // OrderByDirections are not copied; StringValue does not read them.
            cloned.Distinct = Distinct;
            // The clone's SelectAll is set while its Columns is still empty, and the later Columns
            // assignment makes the getter clear it if any columns are copied.
            cloned.SelectAll = SelectAll;
            cloned.AscendingOrder = AscendingOrder;
            cloned.Top = Top;
            // UseTop must be copied before UsePercentInTop, because that setter throws when
            // percent is set true while UseTop is still false.
            cloned.UseTop = UseTop;
            cloned.Tag = Tag;
            cloned.UsePercentInTop = UsePercentInTop;
            if (InToClause != null) cloned.InToClause = (IElement)InToClause.Clone();
            Databases.Translation.Helpers.CopySelectOptions(this, cloned);
            if (SructedTableName != null)
            {
                cloned.SructedTableName = (IElement)((ICloneable)SructedTableName).Clone();
            }

            if (Type != null && Type != String.Empty)
                cloned.Type = Type;
            // An invalid where clause is dropped from the copy rather than cloned, which matches
            // StringValue, where it is ignored anyway.
            if (WhereClause != null && WhereClause.Validation.Valid)
            {
                cloned.WhereClause = (IElement)((ICloneable)WhereClause).Clone();
            }
            cloned.Columns = ColumnsClone();
            cloned.GroupBy = GroupByClone();
            cloned.OrderBy = OrderByClone();
            if (Having != null)
            {
                cloned.Having = (IElement)((ICloneable)Having).Clone();
            }

            return cloned;
        }

        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {

            Select cloned = new Select(Name);
            cloned.TypesExplorer = TypesExplorer;
            cloned.Distinct = Distinct;
            cloned.SelectAll = SelectAll;
            cloned.AscendingOrder = AscendingOrder;
            cloned.Top = Top;
            cloned.UseTop = UseTop;
            cloned.Tag = Tag;
            cloned.UsePercentInTop = UsePercentInTop;
            if (InToClause != null) cloned.InToClause = InToClause.ReferencesClone(referencesList, index);
            Databases.Translation.Helpers.CopySelectOptions(this, cloned);

            // References are cloned first, so elements shared with the where clause and columns
            // are seen by the same index and list during one traversal.
            for (int i = 0; i < References.Count; i++)
            {
                cloned.References.Add(((IElement)References[i]).ReferencesClone(referencesList, index));
            }

            if (SructedTableName != null)
            {
                cloned.SructedTableName = SructedTableName.ReferencesClone(referencesList, index);
            }

            if (Type != null && Type != String.Empty)
                cloned.Type = Type;
            if (WhereClause != null)
            {
                cloned.WhereClause = WhereClause.ReferencesClone(referencesList, index);
            }
            int len0 = Columns.Count;
            for (int i = 0; i < len0; i++)
            {
                Prism.Runtime.UAS.AbstractLanguage.IElement RefClone;
                if (Columns[i] is CalculatedColumn)
                {
                    // Both branches call the same virtual ReferencesClone, and the cast only
                    // routes the call through Element.
                    RefClone = ((Element)(Columns[i])).ReferencesClone(referencesList, index);
                }
                else
                {
                    RefClone = Columns[i].ReferencesClone(referencesList, index);
                }

                if (Columns[i].Name != null)
                {
                    RefClone.Name = Columns[i].Name;
                }

                RefClone.Type = Columns[i].Type;
                RefClone.UniqueName = Columns[i].UniqueName;

                cloned.Columns.Add(RefClone);
            }
            int len1 = GroupBy.Count;
            for (int i = 0; i < len1; i++)
            {
                Prism.Runtime.UAS.AbstractLanguage.IElement RefClone;
                if (GroupBy[i] is CalculatedColumn)
                {
                    RefClone = ((Element)(GroupBy[i])).ReferencesClone(referencesList, index);
                }
                else
                {
                    RefClone = GroupBy[i].ReferencesClone(referencesList, index);
                }

                RefClone.Name = GroupBy[i].Name;
                RefClone.Type = GroupBy[i].Type;
                RefClone.UniqueName = GroupBy[i].UniqueName;

                cloned.GroupBy.Add(RefClone);
            }
            int len2 = OrderBy.Count;
            for (int i = 0; i < len2; i++)
            {
                Prism.Runtime.UAS.AbstractLanguage.IElement RefClone;
                if (OrderBy[i] is CalculatedColumn)
                {
                    RefClone = ((Element)(OrderBy[i])).ReferencesClone(referencesList, index);
                }
                else
                {
                    RefClone = OrderBy[i].ReferencesClone(referencesList, index);
                }

                RefClone.Name = OrderBy[i].Name;
                RefClone.Type = OrderBy[i].Type;
                RefClone.UniqueName = OrderBy[i].UniqueName;

                cloned.OrderBy.Add(RefClone);
            }


            if (Having != null)
            {
                cloned.Having = Having.ReferencesClone(referencesList, index);
            }
            if (index.Contains(this))
            {
                referencesList.Add(cloned);
            }
            return cloned;

        }

        public string Serialize()
        {
            return null;
        }

        #region ISerialize Members

        void Runtime.UAS.AbstractLanguage.ISerialize.Serialize(StreamWriter writer)
        {

        }

        #endregion

        #endregion
    }
}
