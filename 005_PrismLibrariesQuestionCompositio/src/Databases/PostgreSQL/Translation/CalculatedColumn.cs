/*
 * Defines a named expression column for SQL translation whose text is either a quoted name
 * reference or a full declaration. New instances come from SqlServerElementFactory;
 * DeclarationColumn and the two clone methods each create a column there and copy fields across,
 * differing in which fields they copy and how they copy Value.
 */
using System;
using Prism.Runtime.UAS.AbstractLanguage;
using Prism.Libraries.QuestionComposition.Databases.Translation.Common;
using System.Collections;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL.Translation
{
    /// <summary>
    /// A named expression column; it renders either as a reference to its name or as the full
    /// "(expression) AS "name"" declaration.
    /// </summary>
    public sealed class CalculatedColumn : Element, ICalculatedColumn
    {
        #region private members.

        private IElement val; //The value of the calculated column.
        /// <summary>
        /// False on construction, so a new column renders as a reference; DeclarationColumn returns
        /// a copy with this set to true.
        /// </summary>
        private bool useDeclaration;

        #endregion private members.

        #region internal CalculatedColumn members.

        /// <summary>
        /// Type is always set to Column here; neither argument is checked for null.
        /// </summary>
        internal CalculatedColumn(IElement val, string name)
        {
            useDeclaration = false;
            this.val = val;
            Type = "Column";
            Name = name;

        }

        #endregion internal CalculatedColumn members.

        #region ICalculatedColumn implementation.

        public bool UseDeclaration
        {
            get { return useDeclaration; }
            set { useDeclaration = value; }
        }

        public IElement Value
        {
            get { return val; }
            set { val = value; }
        }

        /// <summary>
        /// For example, name total with UseDeclaration false renders as "total", quotes included.
        /// </summary>
        public override string StringValue()
        {
            if (UseDeclaration) return DecalrationValue();
            return "\"" + Name + "\"";
        }

        /// <summary>
        /// Value must be set, or this throws NullReferenceException. Example: value a+b and name
        /// total give "(a+b) AS "total"".
        /// </summary>
        public string DecalrationValue()
        {
            return "(" + Value.StringValue() + ") AS \"" + Name + "\"";
        }

        /// <summary>
        /// Shares the same Value object instead of cloning it, and copies Tag and UniqueName, which
        /// neither clone method copies; TypesExplorer is not copied here.
        /// </summary>
        public ICalculatedColumn DeclarationColumn()
        {
            SqlServerElementFactory factory = SqlServerElementFactory.getSqlServerElementFactory();
            ICalculatedColumn column = (ICalculatedColumn)factory.CreateElement("CalculatedColumn");
            column.Type = Type;
            column.Name = Name;
            column.Value = Value;
            column.Tag = Tag;
            column.UniqueName = UniqueName;
            column.Ordinal = Ordinal;
            column.UseDeclaration = true;
            return column;
        }

        #endregion ICalculatedColumn implementation.

        #region ICloneable, IReferenceable Members

        /// <summary>
        /// Deep-copies Value through ICloneable, so Value must be non-null and implement ICloneable
        /// or the call throws; UseDeclaration keeps its current setting.
        /// </summary>
        public override object Clone()
        {
            SqlServerElementFactory factory = SqlServerElementFactory.getSqlServerElementFactory();
            ICalculatedColumn column = (ICalculatedColumn)factory.CreateElement("CalculatedColumn");
            column.Type = Type;
            column.Name = Name;
            column.Value = (IElement)((ICloneable)Value).Clone();
            column.Ordinal = Ordinal;
            column.TypesExplorer = TypesExplorer;
            column.UseDeclaration = UseDeclaration;
            return column;
        }

        /// <summary>
        /// Copies Value through its own ReferencesClone, passing the same list and index down so
        /// nested elements are handled the same way.
        /// </summary>
        public override IElement ReferencesClone(ArrayList referencesList, Hashtable index)
        {
            SqlServerElementFactory factory = SqlServerElementFactory.getSqlServerElementFactory();
            ICalculatedColumn column = (ICalculatedColumn)factory.CreateElement("CalculatedColumn");
            column.Type = Type;
            column.Name = Name;
            column.Value = Value.ReferencesClone(referencesList, index);
            column.Ordinal = Ordinal;
            column.TypesExplorer = TypesExplorer;
            column.UseDeclaration = UseDeclaration;

            // When index holds this column as a key, the new copy is appended to referencesList,
            // so the list collects copies of exactly the columns that index marks.
            if (index.Contains(this))
            {
                referencesList.Add(column);
            }

            return column;
        }

        #endregion ICloneable Members
    }
}
